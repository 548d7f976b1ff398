/*
 * Describes one friend by id, first name, photo reference and last name, and converts those four
 * strings to and from JSON with a "_t" tag naming the type. A Texture2D for the photo can travel
 * with the object in memory but is never part of its JSON.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class SyncFriend : AbstractRequest
{
    public string uid;
    public string name;
    public string photo;
    public string lastName;

    /// <summary>
    /// Set only by the five-argument constructor. DeserializeJson leaves it null and SerializeJson
    /// never writes it, so a texture does not survive a round trip.
    /// </summary>
    private Texture2D photoTexture;
   

    public SyncFriend()
    {
    }

    public SyncFriend(string uid, string name, string photo = null, string lastName = null, Texture2D photoTex = null)
    {
        this.uid = uid;
        this.name = name;
        this.photo = photo;
        this.lastName = lastName;
        this.photoTexture = photoTex;
    }

    public new static SyncFriend Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return SyncFriend.DeserializeJson(jsonObject);
    }

    public new static SyncFriend DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SyncFriend result = new SyncFriend
        {
            uid = source.GetString("uid"),
            name = source.GetString("name"),
            photo = source.GetString("photo"),
            lastName = source.GetString("lastName")
        };
        return result;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("SyncFriend"));
        // Each null string is left out instead of being written as JSON null.
        if (this.uid != null)
        {
            jsonObject.Add("uid", new JSONValue(this.uid));
        }
        if (this.name != null)
        {
            jsonObject.Add("name", new JSONValue(this.name));
        }
        if (this.photo != null)
        {
            jsonObject.Add("photo", new JSONValue(this.photo));
        }
        if (this.lastName != null)
        {
            jsonObject.Add("lastName", new JSONValue(this.lastName));
        }
        return jsonObject;
    }

    /// <summary>
    /// Read-only view of the texture passed to the constructor; it is null for instances built any
    /// other way.
    /// </summary>
    public Texture2D PhotoTexture
    {
        get
        {
            return this.photoTexture;
        }
    }

    public override string url { get { return "friends/sync"; } }

    public override string ToString()
    {
        // Prints the four strings but not the texture.
        return string.Format("Uid: {0}, Name: {1}, Photo: {2}, LastName: {3}", new object[]
        {
            this.uid,
            this.name,
            this.photo,
            this.lastName
        });
    }
}
