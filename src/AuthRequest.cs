/*
 * Builds the authorization request sent to an "account/<method>" URL. Its fields are the given
 * uid, the login and password prefs, the game id and the version. Serialization writes a "_t" type
 * tag and the non-null fields. Deserialization reads the same five fields back through the
 * parameterless constructor.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;
public class AuthRequest : AbstractRequest
{
	public string uid;
	public string email;
	public string password;
	/// <summary>
	/// Only the two-argument constructor sets this. It is neither serialized nor deserialized.
	/// </summary>
	private readonly string authMethod;
	/// <summary>
	/// Game identificator
	/// </summary>
	public string game;
	/// <summary>
	/// Binary version
	/// </summary>
	public string version;
	/// <summary>
	/// Leaves authMethod null.
	/// </summary>
	public AuthRequest (string anUid)
	{
		email = Prefs.GetString(PrefsKind.login, string.Empty);
		password = Prefs.GetString(PrefsKind.password, string.Empty);
		uid = anUid;
		game = GlobalSetup.gameId;
		version = The.config.Version;
	}
	public AuthRequest (string anUid, string authMethod)
	{
		email = Prefs.GetString(PrefsKind.login, string.Empty);
		password = Prefs.GetString(PrefsKind.password, string.Empty);
		uid = anUid;
		this.authMethod = authMethod;
		game = GlobalSetup.gameId;
		version = The.config.Version;
	}

    /// <summary>
    /// Used by DeserializeJson, which fills the fields afterwards.
    /// </summary>
    public AuthRequest ()
    {

    }

	public override string url
	{
		get {
		// With a null authMethod, string concatenation yields just "account/".
		return "account/" + authMethod;
		}
	}

	public override string ToString()
	{
		// The password is left out of the text form.
		return string.Format ("Uid: {0}, Email: {1}, AuthType: {2}", uid, email, authMethod);
	}

    /// <summary>
    /// The new modifier hides the base class's static Deserialize, so the result is typed as
    /// AuthRequest.
    /// </summary>
    public static new AuthRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static new AuthRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        AuthRequest object_ = new AuthRequest();
        object_.uid = source.GetString("uid");
        object_.email = source.GetString("email");
        object_.password = source.GetString("password");
        object_.game = source.GetString("game");
        object_.version = source.GetString("version");
        return object_;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "AuthRequest");
        // Null fields are left out of the JSON rather than written as null.
        if (this.uid != null)
        {
            tab.Add("uid", this.uid);
        }
        if (this.email != null)
        {
            tab.Add("email", this.email);
        }
        if (this.password != null)
        {
            tab.Add("password", this.password);
        }
        if (this.game != null)
        {
            tab.Add("game", this.game);
        }
        if (this.version != null)
        {
            tab.Add("version", this.version);
        }

        return tab;
    }
}
