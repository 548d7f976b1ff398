/*
 * Carries a server error as an integer code and a message, converting them to and from JSON with a
 * "_t" tag of "ErrorRequest". ErrorException can be built from an instance to throw the same pair.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ErrorRequest : RequestDecoder<GameUpdate>
{
    public int code;
    public string error;

    public ErrorRequest()
    {
    }

    public ErrorRequest(int code, string error)
    {
        this.code = code;
        this.error = error;
    }

    public new static ErrorRequest Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return ErrorRequest.DeserializeJson(jsonObject);
    }

    public new static ErrorRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        ErrorRequest errorResponse = new ErrorRequest();
        // The code is read as long and cast to int unchecked.
        errorResponse.code = (int)source.GetLong("code");
        errorResponse.error = source.GetString("error");
        errorResponse.OnDeserialized();
        return errorResponse;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("ErrorRequest"));
        // A zero code and a null message are left out, so an empty error serializes to the tag
        // alone.
        if (this.code != 0)
        {
            jsonObject.Add("code", new JSONValue((long)this.code));
        }
        if (this.error != null)
        {
            jsonObject.Add("error", new JSONValue(this.error));
        }
        return jsonObject;
    }

    public override string ToString()
    {
        return string.Format("Code: {0}, Error: {1}", this.code, this.error);
    }
}
