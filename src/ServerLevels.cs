/*
 * Talks to the shared-levels server: it publishes a level, fetches a random checked or unchecked
 * level to play, and sends check, ban and rating votes. Every request goes through the
 * ServerAction coroutine. That coroutine leaves the response text in lastResult and a status text
 * in error, and sets sending while the request is in flight. InGameMenu draws the matching
 * immediate-mode controls during a random server level and hides them while a request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ServerLevels {
  #region Publish
  /// <summary>
  /// True only between sending a request and its completion; because the flag is shared,
  /// overlapping requests each clear it as they finish.
  /// </summary>
  public static bool sending;

  public static void Publish(LevelConfigAbstract level) {
    Integration.StartCoroutine(PublishCoroutine(level));
  }

  static private IEnumerator ServerAction(string action,
      Dictionary<string, string> getParams,
      Dictionary<string, string> postParams = null) {
    // The URL carries the action and the account escaped, then appends each get parameter without
    // escaping; for the rate action with rating 4 the tail is &uid=<level id>&rating=4.
    string serverParth = The.config.levelsUrl;

    string account = string.Format("{0}@{1}", Auth.GetClientUid(), The.partnerSetup.partner);

    var ss = new StringBuilder();
    ss.AppendFormat("{0}?action={1}&account={2}&game={3}",
                    serverParth, WWW.EscapeURL(action), WWW.EscapeURL(account), The.config.gameGroup);
    foreach (var p in getParams) {
      ss.AppendFormat("&{0}={1}", p.Key, p.Value);
    }
    var request = ss.ToString();

    WWW www;
    // Post parameters turn the request into a form POST; without them it is a GET.
    if (postParams != null) {
      var form = new WWWForm();
      foreach (var p in postParams) {
        form.AddField(p.Key, p.Value);
      }
      www = new WWW(request, form);
    } else {
      www = new WWW(request);
    }

    sending = true;
    yield return www;
    sending = false;
    try {
      lastResult = www.text;
      Debug.Log(lastResult);
      Debug.Log(www.error);
    } catch (Exception e) {
      error = e.ToString();
      // If reading the response fails, error holds the exception and lastResult keeps its earlier
      // value.
      yield break;
    }
    string status = string.Empty;
    www.responseHeaders.TryGetValue("STATUS", out status);
    // Set after every completed request, combining the transport error with the response body.
    error = string.Format("{0}\n{1}", www.error, www.text);
    Debug.Log(error);
  }
  public static string error = string.Empty;

  static private IEnumerator PublishCoroutine(LevelConfigAbstract level) {
    yield return Integration.StartCoroutine(ServerAction("publish", new Dictionary<string, string>(),
          new Dictionary<string, string> { {"level", level.Serialize()} }));
  }
  #endregion


  #region Download
  public static void PlayRandomLevel(bool checkedLevel) {
    Integration.StartCoroutine(PlayRandomLevelCoroutine(checkedLevel));
  }

  private static string lastResult;
  public static bool currentLevelIsChecked;

  static private IEnumerator PlayRandomLevelCoroutine(bool checkedLevel) {
    yield return Integration.StartCoroutine(ServerAction(
          checkedLevel ? "getRandomChecked" : "getRandomUnchecked",
          new Dictionary<string, string>()));

    GameObject go = new GameObject();
    try {
      var level = GlobalLogic.CreateLevelFromJson(lastResult);
      // Only a parsed level with a non-empty id is played. The checked flag is remembered so that
      // later next-level requests ask for the same kind.
      if (level != null && !string.IsNullOrEmpty(level.id)) {
        currentLevelIsChecked = checkedLevel;
        UnityEngine.Object.DontDestroyOnLoad(go);
        The.scenesLogic.LoadRandomServerLevel(level);
      } else {
        Debug.LogError("Error downloading level " + lastResult);
        SmallItemPopup.ShowPopup(Icons.Warning, Localization.Get("NoRandomLevels"), The.scenesLogic.QuitGame);
      }
    } catch (Exception e) {
      Debug.LogError(e);
    } finally {
      UnityEngine.Object.Destroy(go);
    }
  }
  #endregion

  /// <summary>
  /// In the editor, votes mark levels directly; elsewhere they are sent as ratings.
  /// </summary>
  internal static bool admin = Application.isEditor;

  public static void MarkLevelAsChecked() {
    Integration.StartCoroutine(ServerAction(admin ? "markAsChecked" : "rateAsChecked",
          new Dictionary<string, string> { 
      { "uid", The.levelAbstract.id }, 
    }));
  }

  public static void MarkLevelAsBanned() {
    Integration.StartCoroutine(ServerAction(admin ? "markAsBanned" : "rateAsBanned",
          new Dictionary<string, string> { { "uid", The.levelAbstract.id } }));
    // The next random level is requested right away, without waiting for the ban request to
    // finish.
    PlayRandomLevel(currentLevelIsChecked);
  }

  public static void RateLevel(int rating) {
    Integration.StartCoroutine(ServerAction("rate",
          new Dictionary<string, string> { 
      { "uid", The.levelAbstract.id }, 
      { "rating", rating.ToString() }, 
    }));
  }

  public static void InGameMenu() {
    // GUILayout calls work only inside OnGUI, so this must be called from there; only the editor
    // and random-server kinds draw anything.
    switch (The.gameKind) {
      case GameKind.Editor:
        if (GUILayout.Button(Localization.Get("BackToEditor"))) {
          The.scenesLogic.LoadEditor();
        }
        break;
      case GameKind.RandomServerLevel:
        if (!sending) {
          GUILayout.BeginVertical();
          GUILayout.Space(120);
          GUILayout.BeginHorizontal();
          GUILayout.Label(The.levelAbstract.author);
          GUILayout.FlexibleSpace();
          GUILayout.EndHorizontal();

          GUILayout.BeginHorizontal();
          GUILayout.Label(The.levelAbstract.description);
          GUILayout.EndHorizontal();

          GUILayout.BeginHorizontal();
          if (GUILayout.Button(Localization.Get("MarkAsChecked"))) {
            MarkLevelAsChecked();
          }
          GUILayout.FlexibleSpace();
          GUILayout.EndHorizontal();

          GUILayout.BeginHorizontal();
          if (GUILayout.Button(Localization.Get("MarkAsBanned"))) {
            MarkLevelAsBanned();
          }
          GUILayout.FlexibleSpace();
          GUILayout.EndHorizontal();

          GUILayout.BeginHorizontal();
          if (GUILayout.Button(Localization.Get("LoadNextChechedLevel"))) {
            PlayRandomLevel(currentLevelIsChecked);
          }
          GUILayout.FlexibleSpace();
          GUILayout.EndHorizontal();

          GUILayout.Label(Localization.Get("RateLevel"));
          // One button for each rating from 1 to 5.
          for (int i = 1; i <= 5; i++) {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(i.ToString())) {
              RateLevel(i);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
          }

          GUILayout.FlexibleSpace();
          GUILayout.EndVertical();
        }
        break;
    }
  }
}
