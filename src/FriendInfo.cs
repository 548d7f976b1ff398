/*
 * Holds one friend's profile and fetched progress, rebuilds gift request timers from stored times,
 * and puts the friend's photo into a UI element. DeserializeJson fills the public fields and then
 * calls OnDeserialized, which turns requestData into giftTimers. CanRequest and
 * GetRequestTypeTimer read those timers. GetAdditionalData fetches or reuses friendInfoResponse
 * and passes it to the caller's callback, and GetTotalStars and the name getters read from that
 * response. GetPhoto caches the texture in mTex after the first download or fallback, so later
 * calls only resize and assign it.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System;
using System.Xml.Serialization;
using UnityEngine;
using Object = System.Object;

public class FriendInfo : RequestDecoder<FriendInfo>
    {
        public string uid;
        public string name;
        public string lastName;
        public string photo;
        public bool online;
        public long giftAfter;
        // GiftType is Enum - String format
        public Dictionary<GiftType, long> requestData;
        // GiftType is Enum, timers are built from requestData
        internal Dictionary<GiftType, RealTimer> giftTimers = new Dictionary<GiftType, RealTimer>();
        internal RealTimer giftAfterTimer;
  
        /// <summary>
        /// Cached photo texture; once it is set, GetPhoto skips both the download and the fallback
        /// lookup.
        /// </summary>
        private Texture2D mTex;
        internal FriendInfoResponse friendInfoResponse;
        /// <summary>
        /// Saved by GetAdditionalData and invoked by GetFriendInfoCallback when a response is
        /// delivered; Merge copies it from another instance.
        /// </summary>
        private Action<FriendInfoResponse, FriendInfo> additionalDataCallback;
        private bool denyRequest;
        internal bool CanInvite;
        /// <summary>
        /// Starts true and is exposed read-only through AllowMessages.
        /// </summary>
        internal bool allowMessages = true;

        public FriendInfo()
        {

        }

        // для логики сообщений
        public FriendInfo(Texture2D photoTexture)
        {
            mTex = photoTexture;
        }

        // создаем друга на основе информации о сопернике
        public FriendInfo(OpponentInfoResponse opponentInfo)
        {
            name = opponentInfo.name;
            photo = opponentInfo.photo;
			
            // Must run before the next line: it creates friendInfoResponse from the name just
            // copied, so setting the rating cannot hit a null response.
            CheckFriendInfoResponse();
            friendInfoResponse.rating = opponentInfo.rating;
            friendInfoResponse.name = opponentInfo.name;
        }
  
// This is the first half of the auto-generated code:

    public static FriendInfo Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    public static FriendInfo DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

var o = new FriendInfo();
o.uid = source.GetString("uid");
o.name = source.GetString("name");
o.lastName = source.GetString("lastName");
o.photo = source.GetString("photo");
o.online = source.GetBoolean("online");
o.giftAfter = source.GetLong("giftAfter");
var requestDataObject = source.GetObject("requestData");
if ( requestDataObject != null )
{
    o.requestData = new Dictionary<GiftType, long>();
    foreach ( var item in requestDataObject )
    {
        // LIFE is the key used when the decoded key is blank. If Enum.Parse throws, the exception
        // is logged and not rethrown, the entry is skipped, and loading continues.
        var itemKey = GiftType.LIFE;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(item.Key);
            if ( decodedValue != string.Empty )
            {
                itemKey = (GiftType)Enum.Parse(typeof(GiftType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
            continue;
        }
        var itemValue = item.Value.Long;
        o.requestData.Add(itemKey, itemValue);
    }
}
o.DenyRequest = source.GetBoolean("DenyRequest");
// Runs only after requestData is filled, because it builds giftTimers from it.
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    /// <summary>
    /// Writes the _t type tag, then only fields that differ from their defaults: null strings,
    /// false flags and zero numbers are left out. Gift keys are written as plain enum names.
    /// </summary>
    public JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "FriendInfo");
if ( this.uid != null )
{
    o.Add("uid", this.uid);
}
if ( this.name != null )
{
    o.Add("name", this.name);
}
if ( this.lastName != null )
{
    o.Add("lastName", this.lastName);
}
if ( this.photo != null )
{
    o.Add("photo", this.photo);
}
if ( this.online != false )
{
    o.Add("online", this.online);
}
if ( this.giftAfter != 0 )
{
    o.Add("giftAfter", this.giftAfter);
}
if ( this.requestData != null )
{
    var requestDataJson = new JsonObject();
    foreach ( var item in this.requestData )
    {
        requestDataJson.Add(item.Key.ToString(), item.Value);
    }
    o.Add("requestData", requestDataJson);
}
if ( this.DenyRequest != false )
{
    o.Add("DenyRequest", this.DenyRequest);
}
return o;
    }
// This is the manually added part of the class:
    public bool AllowMessages
    {
        get { return allowMessages; }
    }

    public bool DenyRequest
    {
      get { return denyRequest; }
      set 
      {
          denyRequest = value;
      }
    }

    /// <summary>
    /// Carries the cached texture, fetched response and saved callback over from another instance
    /// of the same friend, so this copy need not download the photo or request data again; uid,
    /// names and gift fields keep this instance's values.
    /// </summary>
    public void Merge(FriendInfo existingFriend)
    {
      mTex = existingFriend.mTex;
      friendInfoResponse = existingFriend.friendInfoResponse;
      additionalDataCallback = existingFriend.additionalDataCallback;
    }

    /// <summary>
    /// Creates the response on first use, so scores can be recorded before any fetched data
    /// arrives.
    /// </summary>
    public void AddScore(Campaign campaign, int level, int score)
    {
        if ( friendInfoResponse == null )
            friendInfoResponse = new FriendInfoResponse();

        friendInfoResponse.AddScore(campaign, level, score);
    }

    /// <summary>
    /// Rebuilds giftTimers from scratch, so calling it again drops earlier timers. Each requestData
    /// value is converted to a DateTime and compared with UtcNow, and only moments still in the
    /// future get a timer, sized in seconds. Example: a value 90 seconds ahead gives a 90-second
    /// RealTimer, while a past value adds nothing and CanRequest then allows that gift type.
    /// </summary>
    public override void OnDeserialized()
    {
        base.OnDeserialized();
        giftTimers = new Dictionary<GiftType, RealTimer>();
        if( requestData != null )
            foreach ( var requestDataPair in requestData )
            {
                var giftDateTime = requestDataPair.Value.FromUnixTime();
                var timeLeft = giftDateTime - DateTime.UtcNow;
                if (timeLeft.Ticks >0)
                {
                    var timer = new RealTimer((float)timeLeft.TotalSeconds);
                    giftTimers.Add(requestDataPair.Key, timer);
                }
            }
    }

    // Return seconds left for giftType non receiving
    public float GetRequestTypeTimer(GiftType giftType)
    {
        // A type with no timer, including one whose time had already passed at load, reports 0
        // seconds.
        if (giftTimers.ContainsKey(giftType))
            return giftTimers[giftType].Left() ;
        return 0;
    }

    // Получить возможность отправить запрос
    public bool CanRequest(GiftType giftType)
    {
        // DenyRequest overrides every timer. Otherwise a running timer blocks the request until it
        // ends, and a type without a timer is always allowed.
        if (DenyRequest)
            return false;
        if (giftTimers.ContainsKey(giftType))
            return giftTimers[giftType].IsEnded();
        return true;
    }

    // get totals stars for friend
    public int GetTotalStars()
    {
        int totalStars = 0;
        if( friendInfoResponse == null )
        {
            return totalStars;
        }
        // Null response, campaign table or score table counts as zero stars. Each positive score
        // is turned into stars by ProgressLogic.GetStars for the level looked up by campaign key
        // and level index.
        var levelStatus = friendInfoResponse.campaigns;
        if( levelStatus == null || levelStatus.levels == null )
        {
            return totalStars;
        }
        foreach( var campaignAndInfo in levelStatus.levels )
        {
            var campaignInfo = campaignAndInfo.Value;
            if( campaignInfo == null || campaignInfo.levelScores == null )
            {
                continue;
            }
            foreach( var levelScore in campaignInfo.levelScores )
            {
                // Zero or negative scores are skipped before any level lookup, so unplayed levels
                // add nothing.
                if( levelScore.Value <= 0 )
                {
                    continue;
                }
                var level = The.campaigns.GetLevelByIndex(campaignAndInfo.Key, levelScore.Key, true);
                totalStars += ProgressLogic.GetStars(level, levelScore.Value);
            }
        }
        return totalStars;
    }

    public override string  ToString()
    {
        return string.Format("FriendInfo: Uid: {0}, Name: {1}, Last Name: {2}, Photo: {3} ------{4}", uid, name, lastName, photo, friendInfoResponse);
    }

    // Получаем дополнительную информацию по другу
    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> additionalCallback, bool forced = false, bool    debug = false)
    {
        // Only an empty uid takes the no-user path. Any other uid reuses the cached response
        // unless forced is true, in which case Friends.GetFriendInfoResponse is asked again.
        if (uid != string.Empty)
        {
            // Stored before the request so GetFriendInfoCallback can forward the result; a later
            // call replaces it, so only the latest caller is notified.
            additionalDataCallback = additionalCallback;
            if (friendInfoResponse == null || forced)
            {
                if (debug)
                BigConfirmPopup.ShowPopup("Getting friend info response for friend :" + this);
                Friends.GetFriendInfoResponse(this, GetFriendInfoCallback, debug);
            }
            else
            {
                if (debug)
                    BigConfirmPopup.ShowPopup("already found!" + GetFullName());
                // A cached response goes through the same callback as a fetched one, so callers
                // handle both cases alike.
                GetFriendInfoCallback(friendInfoResponse, debug);
            }
          
        }
        else
        {
            // успешно запросили, что не пользователь
            additionalDataCallback = additionalCallback;
            GetFriendInfoCallback(null, debug);
            if (debug)
                BigConfirmPopup.ShowPopup("Null uid" + GetFullName());
        }
    }

    /// <summary>
    /// Overwrites friendInfoResponse with whatever arrives, including null from the no-user path,
    /// then passes it together with this instance to the saved callback. The debug default is true,
    /// but every shown caller passes its own flag.
    /// </summary>
    private void GetFriendInfoCallback(FriendInfoResponse obj, bool debug = true)
    {
        if (debug)
            BigConfirmPopup.ShowPopup("GOT2 GetAdditionalData fo" + GetFullName() + " - " + obj);
        friendInfoResponse = obj;
        if (additionalDataCallback != null)
        {
            additionalDataCallback(obj, this);
        }
    }
      
    /// <summary>
    /// Picks one of three sources. A cached mTex is shown at once, an empty photo URL goes straight
    /// to the fallback face, and anything else is downloaded in a coroutine started through
    /// Integration. photoW and photoH are the target size only when the UITexture is not anchored.
    /// </summary>
    internal void GetPhoto(GameObject loading, GameObject photoTexture, MonsterKind fallBackFace = MonsterKind.None, int photoW = 100, int photoH = 100)
    {
        if (mTex == null)
        {
            if (string.IsNullOrEmpty(photo))
                SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
            else
            {
                Integration.StartCoroutine(StartDownload(loading, photoTexture, photoW, photoH,fallBackFace));
            }
        }
        else
        {
            SetTexture(loading,photoTexture, photoW, photoH);
        }
    }

  private IEnumerator StartDownload(GameObject loading, GameObject photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
  {
    // URLs rejected by UIUtils.CorrectUrl skip the request and use the fallback face.
    if (UIUtils.CorrectUrl(photo))
    {
        // The loading object stays visible until SetTexture hides it.
        NGUITools.SetActiveSelf(loading, true);
        WWW www = new WWW(photo);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            www.Dispose();
            SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
        }
        else
        {
            // Storing the texture in mTex is what lets later GetPhoto calls skip the download.
            mTex = www.texture;
            if (mTex != null)
                SetTexture(loading, photoTexture, photoW, photoH);
            www.Dispose();
        }
    }
    else
    {
        Debug.Log("Wrong texture for photo: " + photo);
        SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
    }
  }

    /// <summary>
    /// MonsterKind.None uses the generic unknown face. Any other kind loads a face named by the
    /// kind's name in lower case followed by -monster-icon300. The result is cached in mTex like a
    /// downloaded photo.
    /// </summary>
    private void SetFallBackTexture(GameObject loading, GameObject photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
    {
		if (fallBackFace == MonsterKind.None)
		{
        	mTex = GuiSettings.GetUnknownFaceTexture();
		}
		else
		{
            var monsterIconTexture = fallBackFace.ToString().ToLower() + "-monster-icon300";
            mTex = PrefabLibrary.GetFace(monsterIconTexture);
		}
		// If the lookup returns null, nothing is assigned.
		if (mTex != null)
    		SetTexture(loading, photoTexture, photoW, photoH);
    }

    /// <summary>
    /// Fits mTex inside photoW by photoH while keeping its aspect ratio, sizes the UITexture to
    /// that, and also assigns the texture to any MeshRenderer on the same object.
    /// </summary>
    private void SetTexture(GameObject loading, GameObject photoTexture, int photoW, int photoH)
    {
        if (photoTexture != null)
        {
            var uiTexture = photoTexture.GetComponent<UITexture>();
            // An anchored UITexture decides its own size, so anchors are refreshed first and its
            // current width and height replace the requested ones.
            if(uiTexture != null && uiTexture.isAnchored)
            {
                uiTexture.ResetAndUpdateAnchors();
                photoW = uiTexture.width;
                photoH = uiTexture.height;
            }
            float width = mTex.width;
            float height = mTex.height;
            // Images wider than tall are fitted to the width; others, including square ones, are
            // fitted to the height. Example: a 200x100 texture with photoW 100 gives 100x50, and a
            // 100x200 texture with photoH 100 gives 50x100.
            if (width / height > 1)
            {
                height = height * photoW / width;
                width = photoW;
            }
            else
            {
                width = width * photoH / height;
                height = photoH;
            }

            // Clamp keeps border pixels from wrapping around to the opposite edge when the image
            // is sampled.
            mTex.wrapMode = TextureWrapMode.Clamp;
            if (uiTexture != null)
            {
                uiTexture.mainTexture = mTex;
                uiTexture.color = Color.white;
                // MakePixelPerfect resets the widget to the texture's own size, so the fitted size
                // must be assigned after it.
                uiTexture.MakePixelPerfect();
                uiTexture.width = (int) width;
                uiTexture.height = (int) height;
            }

            var myRenderer = photoTexture.GetComponent<MeshRenderer>();
            if (myRenderer != null)
                myRenderer.material.mainTexture = mTex;
       }
        else
        {
            Debug.LogWarning("Texture for " + GetFullName() + " loaded, but UItexture or Renderer already destroyed");
        }
        // Runs even when the target object is gone, so the loading indicator is always hidden
        // here.
        NGUITools.SetActiveSelf(loading, false);
    }

  public string GetName()
  {
    // Turns null and the literal text Null into an empty name, then fills a blank name from the
    // fetched response and keeps it in the field, so GetName changes state as well as reading it.
    if (string.IsNullOrEmpty(name) || name == "Null")
      name = string.Empty;
    string _name = name;
    if (string.IsNullOrEmpty(_name) && friendInfoResponse != null && !string.IsNullOrEmpty(friendInfoResponse.name) && friendInfoResponse.name != "Null")
    {
      _name = friendInfoResponse.name;
      name = friendInfoResponse.name;
    }
    return _name;
  }

  /// <summary>
  /// Same rule as GetName, applied to the last name.
  /// </summary>
  public string GetLastName()
  {
    if (string.IsNullOrEmpty(lastName) || lastName == "Null")
      lastName = string.Empty;
    string _lastName = lastName;
    if (string.IsNullOrEmpty(_lastName) && friendInfoResponse != null && !string.IsNullOrEmpty(friendInfoResponse.lastName) && friendInfoResponse.lastName != "Null")
    {
      _lastName = friendInfoResponse.lastName;
      lastName = friendInfoResponse.lastName;
    }
    return _lastName;
  }

  public string GetFullName()
  {
    // Trim drops the separator when a part is empty; for example, name Ann with an empty last name
    // gives Ann.
    return (this.GetName() + " " + this.GetLastName()).Trim();
  }

    /// <summary>
    /// Makes sure friendInfoResponse exists, building it from this object's name, last name and
    /// online flag with rating 0. It then fills any blank name fields of an existing response from
    /// this object.
    /// </summary>
    public void CheckFriendInfoResponse()
    {
      if (friendInfoResponse == null)
      {
        friendInfoResponse = new FriendInfoResponse()
        {
          name = name,
          lastName = lastName,
          online = online,
          rating = 0
        };
      }
      if (string.IsNullOrEmpty(friendInfoResponse.name))
      {
        friendInfoResponse.name = name;
      }
      if (string.IsNullOrEmpty(friendInfoResponse.lastName))
      {
        friendInfoResponse.lastName = lastName;
      }
    }

    // Может ли отправить подарки?
    public bool CanGiftBeReceived()
    {
        // Only the LIFE gift type is checked, so DenyRequest and the LIFE timer alone decide the
        // result.
        return CanRequest(GiftType.LIFE);
    }

    /// <summary>
    /// Builds a placeholder with the localised UnknownFriend name, the unknown-face texture already
    /// in mTex and a matching response, so GetPhoto and GetName work without fetched data. A null
    /// uid becomes empty, which sends GetAdditionalData down its no-user path.
    /// </summary>
    public static FriendInfo GetUnknownUser(string uid = null)
    {
      if (string.IsNullOrEmpty(uid))
        uid = string.Empty;
      string _name = Localization.Get("UnknownFriend");
      return new FriendInfo()
      {
        name = _name,
        lastName = string.Empty,
        uid = uid,
        mTex = GuiSettings.GetUnknownFaceTexture(),
        online = false,
        friendInfoResponse = new FriendInfoResponse()
        {
          name = _name,
          lastName = string.Empty,
          online = false
        }
      };
    }
    /// <summary>
    /// Same shape as GetUnknownUser, but with the administrator texture and a caller-supplied name
    /// that falls back to the localised Administrator string when empty.
    /// </summary>
    public static FriendInfo GetAdministratorUser(string uid = null, string userName = "")
    {
      if (string.IsNullOrEmpty(uid))
        uid = string.Empty;
      Texture2D tex = GuiSettings.GetAdministratorTexture();
      string _name = userName;
      if (string.IsNullOrEmpty(_name))
        _name = Localization.Get("Administrator");
      return new FriendInfo()
      {
        name = _name,
        lastName = string.Empty,
        uid = uid,
        mTex = tex,
        online = false,
        friendInfoResponse = new FriendInfoResponse()
        {
          name = _name,
          lastName = string.Empty,
          online = false
        }
      };
    }
    
    
}
