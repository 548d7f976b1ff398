/*
 * Describes one save attempt by its local hash, local description, remote hash and the moment it
 * was created, and converts these to and from JSON. It stands alone rather than deriving from a
 * decoder base, and SaveTransactions stores it by number.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class SaveTransaction
{
    public string LocalSaveHash;

    public string LocalDescription;

    public string RemoteSaveHash;

    /// <summary>
    /// Set to the local time when the object is built, so a record read from JSON without a usable
    /// Date carries the time it was deserialized.
    /// </summary>
    public DateTime Date = DateTime.Now;

    public SaveTransaction()
    {
    }

    public new static SaveTransaction Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return SaveTransaction.DeserializeJson(jsonObject);
    }

    public new static SaveTransaction DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        SaveTransaction saveTransaction = new SaveTransaction();
        saveTransaction.LocalSaveHash = source.GetString("LocalSaveHash");
        saveTransaction.LocalDescription = source.GetString("LocalDescription");
        saveTransaction.RemoteSaveHash = source.GetString("RemoteSaveHash");

        // The Date text comes from DateTime.ToString and is read back with DateTime.Parse, both
        // under the current culture. Text that Parse rejects with a FormatException is logged, and
        // the construction-time value stays.
        if (!string.IsNullOrEmpty(source.GetString("Date")))
        {
            try
            {
                saveTransaction.Date = DateTime.Parse(source.GetString("Date"));
            }
            catch (FormatException)
            {
                Debug.Log("Wrong date format: " + source.GetString("Date"));
            }
        }

        return saveTransaction;
    }

    public string Serialize()
    {
        return this.SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("SaveTransaction"));
        if (this.LocalSaveHash != null)
        {
            jsonObject.Add("LocalSaveHash", new JSONValue(this.LocalSaveHash));
        }

        if (this.LocalDescription != null)
        {
            jsonObject.Add("LocalDescription", new JSONValue(this.LocalDescription));
        }

        if (this.RemoteSaveHash != null)
        {
            jsonObject.Add("RemoteSaveHash", new JSONValue(this.RemoteSaveHash));
        }

        // Because Date starts as DateTime.Now, this test drops it only when a caller has set it to
        // default(DateTime).
        if (this.Date != default(DateTime))
        {
            jsonObject.Add("Date", new JSONValue(this.Date.ToString()));
        }

        return jsonObject;
    }

    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, LocalDescription: {1}, RemoteSaveHash: {2}, Date: {3}", 
            LocalSaveHash,
            LocalDescription,
            RemoteSaveHash,
            Date);
    }
}
