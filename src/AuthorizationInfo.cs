/*
 * Holds a partner account id and the partner source name. It round-trips through JSON with a "_t"
 * type tag and is stored as the auth_info pref. GetPartnerKind turns the source name into a
 * PartnerKind. DeserializeJson runs the OnDeserialized hook after filling both fields.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class AuthorizationInfo : RequestDecoder<AuthorizationInfo>
{
    public string uid;
    public string source;

    public AuthorizationInfo(string uid, string source)
    {
        this.uid = uid;
        this.source = source;
    }
    public AuthorizationInfo()
    {

    }

    public PartnerKind GetPartnerKind ()
    {
        // Only the five listed source names are mapped. For example, "GOOGLE" gives
        // PartnerKind.GooglePlus.
        switch(source)
        {
            case "FACEBOOK":
                return PartnerKind.Facebook;
            case "GOOGLE":
                return PartnerKind.GooglePlus;
            case "ODNOKLASSNIKI_RU":
                return PartnerKind.OkAndroid;
			case "KAKAO":
				return PartnerKind.Kakao;
			case "AMAZON":
				return PartnerKind.Amazon;
        }
        // Any other source, including null, throws NotImplementedException, so callers must only
        // pass stored infos with a known source.
        throw new NotImplementedException();
    }

    public static new AuthorizationInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }
    public static new AuthorizationInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        AuthorizationInfo object_ = new AuthorizationInfo();
        object_.uid = source.GetString("uid");
        object_.source = source.GetString("source");
        // Called after the fields are set, so the hook sees the full object.
        object_.OnDeserialized();
        return object_;
    }
    /// <summary>
    /// Serializes current object instance to JSON notation
    /// </summary>
    /// <returns>JSON notation</returns>
    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Serializes current object instance to JSON object
    /// </summary>
    /// <returns>JSON object.</returns>
    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "AuthorizationInfo");
        // Null fields are left out of the JSON.
        if (this.uid != null)
        {
            tab.Add("uid", this.uid);
        }
        if (this.source != null)
        {
            tab.Add("source", this.source);
        }
        return tab;
    }
}
