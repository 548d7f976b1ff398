/*
 * Holds one payment record, made of four strings and two longs, and converts it to and from JSON.
 * DeserializeJson copies every key and then calls OnDeserialized. SerializeJson writes a "_t" tag
 * of "Payment" followed by the fields that are set.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class Payment : RequestDecoder<Payment>
{
    public string externalLink;
    public string status;
    public string type;
    public string source;
    public long time;
    public long id;

    public Payment()
    {
    }

    public new static Payment Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return Payment.DeserializeJson(jsonObject);
    }

    public new static Payment DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // In this initializer, source on the right side is the parameter and source on the left is
        // the field, so the field is filled from the JSON key of the same name.
        Payment result = new Payment
        {
            externalLink = source.GetString("externalLink"),
            status = source.GetString("status"),
            type = source.GetString("type"),
            source = source.GetString("source"),
            time = source.GetLong("time"),
            id = source.GetLong("id")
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
        jsonObject.Add("_t", new JSONValue("Payment"));
        if (this.externalLink != null)
        {
            jsonObject.Add("externalLink", new JSONValue(this.externalLink));
        }
        if (this.status != null)
        {
            jsonObject.Add("status", new JSONValue(this.status));
        }
        if (this.type != null)
        {
            jsonObject.Add("type", new JSONValue(this.type));
        }
        if (this.source != null)
        {
            jsonObject.Add("source", new JSONValue(this.source));
        }
        // time and id of zero are omitted just like null strings, so in the output a zero id can't
        // be told apart from a missing one.
        if (this.time != 0L)
        {
            jsonObject.Add("time", new JSONValue(this.time));
        }
        if (this.id != 0L)
        {
            jsonObject.Add("id", new JSONValue(this.id));
        }
        return jsonObject;
    }

    public override string ToString()
    {
        // Lists all six fields, with time and id as raw numbers.
        return string.Format("ExternalLink: {0}, Status: {1}, Type: {2}, Source: {3}, Time: {4}, ID: {5}", new object[]
        {
            this.externalLink,
            this.status,
            this.type,
            this.source,
            this.time, 
            this.id
        });
    }
}
