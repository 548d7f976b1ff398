/*
 * Carries a pair of save hashes, one local and one remote, to and from JSON. Deserialize parses
 * text and hands it to DeserializeJson, which copies both strings and then calls OnDeserialized.
 * Serialize goes the other way through SerializeJson, which writes a "_t" tag naming the type
 * before the fields.
 */
using Boomlagoon.JSON;

public class SaveProgressState : RequestDecoder<SaveProgressState>
{
    public string localSaveHash;
    public string remoteSaveHash;

    public SaveProgressState()
    {
    }

    public static new SaveProgressState Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return SaveProgressState.DeserializeJson(jsonObject);
    }

    public static new SaveProgressState DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SaveProgressState result = new SaveProgressState();
        result.localSaveHash = source.GetString("localSaveHash");
        result.remoteSaveHash = source.GetString("remoteSaveHash");
        result.OnDeserialized();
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
        jsonObject.Add("_t", new JSONValue("SaveProgressState"));
        // A null hash is left out rather than written as JSON null, so the output holds only the
        // hashes that are set.
        if (this.localSaveHash != null)
        {
            jsonObject.Add("localSaveHash", new JSONValue(this.localSaveHash));
        }
        if (this.remoteSaveHash != null)
        {
            jsonObject.Add("remoteSaveHash", new JSONValue(this.remoteSaveHash));
        }
        return jsonObject;
    }

    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, RemoteSaveHash: {1}", this.localSaveHash, this.remoteSaveHash);
    }
}
