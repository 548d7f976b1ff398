/*
 * Keeps player progress in step with the server. Init reads the persisted save state (local and
 * remote hashes), merges old local save slots and then picks the starting progress: a local or
 * default save is marked ready at once. When a player is authorized, the server save is then
 * fetched; it replaces the local one only if it is better, and server level scores are merged in
 * afterwards. Uploads run as coroutines that take turns behind a timer and carry a global token,
 * so replies belonging to an older upload are dropped. The static saveState is shared with Saves,
 * which records new local hashes through SaveCurrentState.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using ServerSaveRequests;

/// <summary>
/// A MonoBehaviour so that uploads can run as coroutines; instance must be set through SetInstance
/// before Saves posts to the server, since Saves calls OnlineSaves.instance.SaveProgress.
/// </summary>
public class OnlineSaves : MonoBehaviour {
    public static OnlineSaves instance;

    /// <summary>
    /// Log of started uploads; after a NewerSaveExists reply it is asked whether the server's
    /// current hash came from one of this client's own uploads.
    /// </summary>
    static SaveTransactions saveTransactions;
    /// <summary>
    /// Gate for fresh uploads: one at depth 0 waits while a previous timer has not ended. Most
    /// reply paths set it to null so the next upload can start at once, and the other paths leave
    /// the wait loop running until the timer ends.
    /// </summary>
    RealTimer saveTimer;
    /// <summary>
    /// Increased once per fresh upload; callbacks compare their captured copy with it through
    /// FitToken and give up when a newer upload has started.
    /// </summary>
    static int globalToken;

    /// <summary>
    /// Local and last known remote save hashes, persisted under the prefs key saveInfo by
    /// SaveCurrentState and read back in Init.
    /// </summary>
    static SaveProgressState saveState = new SaveProgressState();

    /// <summary>
    /// Set by Init; SaveProgress refuses to start an upload until then.
    /// </summary>
    public static bool initialized;

    public static void SetInstance(OnlineSaves component) {
        instance = component;
    }

    public static void Init() {
        initialized = true;

        saveTransactions = SaveTransactions.Create();

        // Falls back to a fresh state when nothing is stored or the stored value reads back as
        // null.
        saveState = IntegrationUtils.ReadPrefs<SaveProgressState>("saveInfo", SaveProgressState.Deserialize) ?? new SaveProgressState();

        // Old slots are merged into the default slot before anything below loads the local save.
        Saves.MergeSaveFormats();

        if (Auth.currentAuth != null) {
            GameInit.PlayerAuthorized(Auth.currentAuth, saveState, Wealth.playerWealth.Get(WealthType.RUBIES), The.paymentService.GetPartnerName());
        }

        InitSystemCoroutine();
    }

    /// <summary>
    /// Clears the ready flag first, so Saves.isReady stays false until OnProgressReady runs again.
    /// </summary>
    public static void Reinit() {
        Saves.isReady = false;
        Init();
    }

    /// <summary>
    /// Picks the progress to start with. With auth disabled, a default save is used if none is
    /// loaded and a fresh LoginData is set. With no authorized player, the local progress is kept.
    /// Otherwise progress is marked ready at once with the local save, and the server save is
    /// requested and may replace it in the response callback.
    /// </summary>
    public static void InitSystemCoroutine() {
        // With no local save data, the payment service is told this is a first run.
        if (!Saves.HasSave()) {
            The.paymentService.OnFirstRun();
        }


        var localProgress = The.progress;
        if (localProgress != null) {
            Debug.Log("SAVE: Already has progress");
        } else {
            // LoadSave(true) rethrows load errors so that a broken save is logged here; in that
            // case localProgress stays null.
            try {
                localProgress = Saves.LoadSave(true);

                if (localProgress == null) {
                    Logger.Log("SAVE: Clearing local save");

                    // Forgetting the local hash keeps it from describing a save that is being
                    // replaced by a default one.
                    saveState.localSaveHash = null;
                    The.progress = The.setup.CreateDefaultSave();
                    localProgress = The.progress;
                } else {
                    Logger.Log("SAVE: Session save already found");
                }

            } catch (InvalidSaveException e) {
                Debug.Log("SAVE: Save is broken");
                Debug.LogError(e);
                // The hash is dropped because the stored save could not be read.
                saveState.localSaveHash = null;
            }
        }


        if (!Auth.IsAuthEnabled()) {
            var loginToken = new LoginToken();

            if (The.progress == null) {
                The.progress = The.setup.CreateDefaultSave();
            }
            Auth.loginData = new LoginData(loginToken);

            OnProgressReady();
            return;
        }

        if (Auth.currentAuth == null) {
            if (localProgress != null) {
                The.progress = localProgress;
            }

            OnProgressReady();
            return;
        }


        // Ready is raised before the server replies, so the game starts on the local save; the
        // callback below can switch progress and raise it again.
        OnProgressReady();

        ProgressAbstract serverProgress = null;

        Server.SendPostRequestBytes(LoadSaveRequest.CreateLoadSaveRequest(), responseData => {
            if (localProgress != null) {
                // The local hash is only logged here; it takes no part in choosing between the
                // saves.
                var localSaveText = Saves.GetSaveTextAndHash(localProgress, out var localHash);

                Debug.Log("SAVE: Real local save hash = " + localHash + ". Text = \nProtected text: " + localSaveText);
            }

            try {
                // A failed decode or parse leaves serverProgress null, and the code falls through
                // to keeping the local save.
                serverProgress = Saves.LoadProgressFromString(WWWRequestEncoder.DecodeRequest(responseData));
            } catch (Exception e) {
                Debug.LogError("Error while loading progress from server: " + e);
            }

            if (serverProgress != null) {
                // The server save wins only when IsBetterThan says so; otherwise a local save
                // stays and its hash becomes the known remote hash.
                if (serverProgress.IsBetterThan(localProgress)) {
                    Debug.Log("Take server save");
                    ResolveMergeDialogAsServer(serverProgress);
                } else {
                    if (localProgress != null) {
                        ResolveMergeDialogAsLocal(localProgress, serverProgress);
                    }
                }
            } else {
                if (localProgress != null) {
                    ResolveMergeDialogAsLocal(localProgress, serverProgress);
                }
            }

            // Scores are fetched after the choice is made, so they are applied to whichever
            // progress was kept.
            FetchScoresFromServer();
        });
    }

    /// <summary>
    /// Adds level completions that the server knows but the current progress lacks. Campaigns
    /// missing from config's levelCountDict are skipped. Each level with a positive server score
    /// that is not completed locally is marked completed with that score, while levels completed
    /// locally keep their own score. Only ErrorException is caught here.
    /// </summary>
    static void FetchScoresFromServer() {
        Server.SendPostRequest(ServerSaveRequests.GetFriendInfoRequest.GetGetFriendInfoRequest(The.paymentService.GetClientId(), The.paymentService.GetPartnerName()), request => {
            try {
                var response = WWWRequestEncoder.DecodeResponse(request, FriendInfoResponse.Deserialize);
                if (response != null && response.campaigns != null && response.campaigns.levels != null) {
                    if (response.campaigns == null) {
                        Debug.LogError("Friend info Response Campaigns is NULL");
                    } else {
                        foreach (var entry in response.campaigns.levels) {
                            if (!The.config.levelCountDict.ContainsKey(entry.Key)) {
                                continue;
                            }

                            foreach (var entry2 in entry.Value.levelScores) {
                                if (!ProgressLogic.IsLevelCompleted(entry.Key, entry2.Key) && entry2.Value > 0) {
                                    Debug.Log("level was not completed in save but is on server:" + entry.Key + " " + entry2.Key + " " + entry2.Value);
                                    ProgressLogic.SetLevelCompletedRaw(entry.Key, entry2.Key, entry2.Value);
                                }
                            }
                        }
                    }
                }
            } catch (ErrorException e) {
                Debug.LogError("Failed to receive friend info: error:" + e);
            }
        });
    }

    /// <summary>
    /// Can run more than once per init (before and after the server reply), so the callback sees
    /// each switch of progress.
    /// </summary>
    static void OnProgressReady() {
        Saves.isReady = true;
        IntegrationCallbacks.OnProgressReady();
    }

    /// <summary>
    /// Entry point used by Saves; the upload runs as a coroutine on this component.
    /// </summary>
    public void SaveProgress(string saveText, string desc, string currentHash, bool overwrite, int format) {
        if (!initialized) {
            Debug.LogError("SAVE: Online saves not initialized");
            return;
        }
        StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format));
    }

    /// <summary>
    /// deep counts retries: 0 is a fresh upload that waits its turn and takes a new token, and 1 is
    /// the single retry after NewerSaveExists, which keeps the token and skips the wait. The steps
    /// are: refresh the remote hash if overwrite is set, record a transaction, post the save with
    /// the last known remote hash, then update saveState from the reply.
    /// </summary>
    IEnumerator SaveProgressCoroutine(string saveText, string desc, string currentHash, bool overwrite, int format, int deep = 0) {
        // With no authorized player nothing is uploaded, and the timer and token are left
        // untouched.
        if (Auth.currentAuth == null) {
            yield break;
        }

        while (deep == 0 && saveTimer != null && !saveTimer.IsEnded()) {
            yield return null;
        }
        // Retries restart the timer as well.
        saveTimer = new RealTimer(300);
        if (deep == 0) {
            globalToken += 1;
        }
        var localToken = globalToken;
        // Plain save text is Base64-encoded from its UTF-8 bytes before upload; text that
        // Encryption does not report as decrypted is sent as it is.
        if (Encryption.IsDecrypted(saveText)) {
            saveText = Utils.ToBase64String(Utils.UTF8GetBytes(saveText));
        }

        // With overwrite, the remote hash is first refreshed from save/info, so the upload names
        // the server's current save as its predecessor. If a newer upload started in the meantime,
        // this one stops.
        if (overwrite) {
            yield return StartCoroutine(GetServerInfo(info => {
                if (info != null && FitToken(localToken)) {
                    saveState.remoteSaveHash = info.saveHash;
                }
            }));
            if (!FitToken(localToken)) {
                SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "timout_on_get_server_hash");
                yield break;
            }
        }

        Debug.Log("SAVE: Start saving to server, currentHash:" + currentHash + " lastKnownRemoteSave:" + saveState.remoteSaveHash + " token " + localToken);

        SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "start_saving");

        var saveTransaction = new SaveTransaction {
            LocalSaveHash = currentHash,
            RemoteSaveHash = saveState.remoteSaveHash,
            LocalDescription = desc
        };

        saveTransactions.StartTransaction(saveTransaction);

        // lastSaveHash carries the remote hash known before this upload; the server compares it
        // with its own current save.
        var saveProgressRequest = SaveProgressRequest(saveText, desc, currentHash, saveState.remoteSaveHash, format);
        Server.SendPostRequest(saveProgressRequest, delegate(WWWRequest request) {
            // A reply for an upload that a newer one has superseded is recorded and ignored.
            if (!FitToken(localToken)) {
                SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "timout_on_request");
                return;
            }
            try {
                var saveInfo = WWWRequestEncoder.DecodeResponse(request, SaveLogInfo.Deserialize);
                if (saveInfo != null) {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, saveInfo.saveHash, desc, "saved");

                    Debug.Log("SAVE: Saved to server hash: " + saveInfo.saveHash);
                    // The hash returned by the server becomes the base for the next upload and is
                    // persisted right away.
                    saveState.remoteSaveHash = saveInfo.saveHash;

                    SaveCurrentState();
                    saveTimer = null;
                } else {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "empty", desc, "not_saved_null_response");
                    saveTimer = null;
                }
            } catch (ErrorException err) {
                // NewerSaveExists means the server holds a save other than
                // saveState.remoteSaveHash. At depth 0 only, if the server's current hash is one
                // recorded in a transaction here, it is adopted and the upload is retried once at
                // depth 1. Otherwise the upload is abandoned.
                if (err.error == "NewerSaveExists") {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "newer_save_exist");

                    Debug.Log("SAVE: Newer save exists");
                    if (deep == 0) {
                        Server.SendPostRequest(SaveInfoRequest.CreateSaveInfoRequest(), delegate(WWWRequest www) {
                            if (!FitToken(localToken)) {
                                return;
                            }
                            var saveInfo = WWWRequestEncoder.DecodeResponse(www, SaveLogInfo.Deserialize);
                            if (saveInfo != null) {
                                Debug.Log("SAVE: Remote save info:" + saveInfo.saveHash + " but expected " + saveState.remoteSaveHash + " TODO:offer to choose between local/remote");
                                if (saveTransactions.HasHash(saveInfo.saveHash)) {
                                    saveState.remoteSaveHash = saveInfo.saveHash;
                                    Debug.Log("SAVE: Remembered save hash! " + saveInfo.saveHash + ". Restart saving process.");

                                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "remember_server_hash");
                                    StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format, deep + 1));
                                } else {
                                    saveTimer = null;
                                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "cannot_remember");
                                    Debug.Log("SAVE: nothing we can do.");
                                }
                            } else {
                                // The timer is not cleared on this path.
                                Debug.Log("SAVE: info is null.");
                            }
                        });
                    }
                } else {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", err.ToString(), "unknown_error");

                    Debug.Log("SAVE: Error: " + err);
                    saveTimer = null;
                }
            } catch (Exception exception) {
                Debug.LogError("SAVE: " + exception);
                SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", exception.ToString(), "fatal_error");
                saveTimer = null;
            }
        });
    }

    /// <summary>
    /// Runs the save/info request directly instead of through Server.SendPostRequest. The callback
    /// is invoked only when the request and decoding both succeed; on any failure the caller's
    /// remote hash stays unchanged.
    /// </summary>
    IEnumerator GetServerInfo(Action<SaveLogInfo> callback) {
        var request = SaveInfoRequest.CreateSaveInfoRequest();
        var www = WWWRequestEncoder.EncodeRequestWWWPost(request);

        yield return StartCoroutine(www.www.WaitForResponse());
        if (www.www.exception != null) {
            Debug.Log("Error while processing request:" + www.www.exception + " request:" + www.www.InfoString(true));
        } else {
            try {
                var info = WWWRequestEncoder.DecodeResponse(www, SaveLogInfo.Deserialize);
                callback(info);
            } catch (Exception) {
                Debug.Log("No saves");
            }
        }
    }

    /// <summary>
    /// Example: upload A takes token 5, and after A's timer ends upload B takes 6; A's reply then
    /// compares 5 with 6, logs and is discarded.
    /// </summary>
    bool FitToken(int localToken) {
        if (localToken == globalToken) {
            return true;
        }
        Debug.LogError("SAVE: save token " + localToken + " is old");
        return false;
    }

    /// <summary>
    /// Returns null when no player is authorized.
    /// </summary>
    AbstractRequest SaveProgressRequest(string aData, string aDesc, string currentHash, string lastSaveHash, int format) {
        if (Auth.currentAuth == null) {
            return null;
        }
        return Server.WrapRequest(new SaveProgressRequest {
            data = aData,
            desc = aDesc,
            currentSaveHash = currentHash,
            lastSaveHash = lastSaveHash,
            format = format
        });
    }

    /// <summary>
    /// Persists saveState; a non-empty hash first becomes the local hash, while an empty or null
    /// one leaves the local hash as it is.
    /// </summary>
    public static void SaveCurrentState(string hash = "") {
        if (!string.IsNullOrEmpty(hash)) {
            saveState.localSaveHash = hash;
        }
        IntegrationUtils.SaveToPrefs("saveInfo", saveState);
    }

    /// <summary>
    /// Saves the server progress locally without posting it back, which also records its local
    /// hash, then signals ready again. Nothing is written when the game kind is not Campaign.
    /// </summary>
    public static void ResolveMergeDialogAsServer(ProgressAbstract serverProgress) {
        The.progress = serverProgress;
        Saves.SaveProgress(The.progress, false);
        OnProgressReady();
    }

    /// <summary>
    /// Sets the remote hash to the local save's hash without uploading, so the next upload names
    /// the local save as its predecessor.
    /// </summary>
    static void ResolveMergeDialogAsLocal(ProgressAbstract localProgress, ProgressAbstract serverProgress) {
        The.progress = localProgress;

        Saves.GetSaveTextAndHash(localProgress, out var localHash);
        saveState.remoteSaveHash = localHash;

        SaveCurrentState();
        OnProgressReady();
    }
}
