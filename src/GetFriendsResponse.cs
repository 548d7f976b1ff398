/*
 * Reads and writes a friends list response. Each element of the "friends" array becomes a
 * FriendInfo through FriendInfo.DeserializeJson, and OnDeserialized runs once the list is built.
 * SerializeJson writes a "_t" tag of "GetFriendsResponse" and then each friend's own JSON in list
 * order.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class GetFriendsResponse : RequestDecoder<GetFriendsResponse>
{
    /// <summary>
    /// Null when the JSON has no friends array, while an empty array gives an empty list.
    /// </summary>
    public List<FriendInfo> friends;

    public GetFriendsResponse()
    {
    }

    public new static GetFriendsResponse Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return GetFriendsResponse.DeserializeJson(jsonObject);
    }

    public new static GetFriendsResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        GetFriendsResponse getFriendsResponse = new GetFriendsResponse();
        JSONArray array = source.GetArray("friends");
        if (array != null)
        {
            getFriendsResponse.friends = new List<FriendInfo>();
            foreach (JSONValue jsonValue in array)
            {
                FriendInfo item = FriendInfo.DeserializeJson(jsonValue.Obj);
                getFriendsResponse.friends.Add(item);
            }
        }
        getFriendsResponse.OnDeserialized();
        return getFriendsResponse;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("GetFriendsResponse"));
        // A null list leaves the friends key out entirely, while an empty list writes an empty
        // array.
        if (this.friends != null)
        {
            JSONArray jsonarray = new JSONArray();
            foreach (FriendInfo friendInfo in this.friends)
            {
                if (friendInfo != null)
                {
                    jsonarray.Add(new JSONValue(friendInfo.SerializeJson()));
                }
                else
                {
                    // A null friend is written as JSON null so that positions in the array stay
                    // aligned with the list.
                    jsonarray.Add(new JSONValue((JsonObject)null));
                }
            }
            jsonObject.Add("friends", new JSONValue(jsonarray));
        }
        return jsonObject;
    }
}
