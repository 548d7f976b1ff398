/*
 * Carries metadata about a saved state (description, hash, creation time and format number) as a
 * RequestDecoder, and tags its JSON with "_t": "SaveLogInfo".
 */
using Boomlagoon.JSON;

public class SaveLogInfo : RequestDecoder<SaveLogInfo> 
{
    public string description;
    public string saveHash;
    public long createdAt;
    public int format;

    public SaveLogInfo() { }

    public static new SaveLogInfo Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static SaveLogInfo DeserializeJson(JsonObject source) {
        if (source == null)
        {
            return null;
        }
        SaveLogInfo result = new SaveLogInfo();
        result.description = source.GetString("description");
        result.saveHash = source.GetString("saveHash");
        result.createdAt = source.GetLong("createdAt");
        result.format = (int)source.GetLong("format"); 
        // The base class's OnDeserialized runs only after every field is filled, so an override
        // can rely on the loaded values.
        result.OnDeserialized(); 
        return result;
    }

    public override string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson() {
        JsonObject retval = new JsonObject();
        retval.Add("_t", "SaveLogInfo");
        if(description != null) {
            retval.Add("description", description);
        }
        if(saveHash != null) {
            retval.Add("saveHash", saveHash);
        }
        // A zero createdAt or format, like a null string, is left out of the JSON.
        if(createdAt != 0) {
            retval.Add("createdAt", createdAt);
        }
        if(format != 0) {
            retval.Add("format", format);
        }
        return retval;
    }

    public override string ToString() {
        // Builds a readable one-line summary. Null strings print as empty, and createdAt prints as
        // its raw number.
        return string.Format("Description: {0}, SaveHash: {1}, CreatedAt: {2}, Format: {3}", description, saveHash, createdAt, format);
    }
}
