/*
 * Carries a wealth type name, an int balance and a long secondsTillNext, converted to and from
 * JSON with a "_t" tag of "W".
 */
using Boomlagoon.JSON;
using UnityEngine;

public class W : RequestDecoder<W>
{
    public string type;
    public int balance;
    public long secondsTillNext;

    public W()
    {
    }

    public new static W Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return W.DeserializeJson(jsonObject);
    }

    public new static W DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // balance is read as long and cast to int unchecked, while secondsTillNext keeps the full
        // long.
        W result = new W
        {
            type = source.GetString("type"),
            balance = (int)source.GetLong("balance"),
            secondsTillNext = source.GetLong("secondsTillNext")
        };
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
        jsonObject.Add("_t", new JSONValue("W"));
        // A null type and zero numbers are left out of the output, so zero values arrive as absent
        // keys.
        if (this.type != null)
        {
            jsonObject.Add("type", new JSONValue(this.type));
        }
        if (this.balance != 0)
        {
            jsonObject.Add("balance", new JSONValue((long)this.balance));
        }
        if (this.secondsTillNext != 0L)
        {
            jsonObject.Add("secondsTillNext", new JSONValue(this.secondsTillNext));
        }
        return jsonObject;
    }
}
