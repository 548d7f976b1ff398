/*
 * Keeps a numbered set of pending SaveTransaction records in local preferences so they outlast a
 * restart. Create loads the set from Prefs and falls back to an empty one. StartTransaction and
 * FinishTransaction add and remove records, and each calls Save, which writes the whole set back
 * as JSON. Numbers come from lastTransactionNumber, which only grows and is saved with the
 * records, so no number is handed out twice while the stored copy survives.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class SaveTransactions : RequestDecoder<SaveTransactions>
{
    /// <summary>
    /// Highest number issued so far; a zero value is not written to JSON.
    /// </summary>
    public int lastTransactionNumber;
    public Dictionary<int, SaveTransaction> transactions = new Dictionary<int, SaveTransaction>();

    public SaveTransactions()
    {
    }

    public new static SaveTransactions Deserialize(string s)
    {
        var jsonObject = JsonObject.Parse(s);
        return SaveTransactions.DeserializeJson(jsonObject);
    }

    public new static SaveTransactions DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        SaveTransactions a = new SaveTransactions();
        a.lastTransactionNumber = (int)source.GetLong("lastTransactionNumber");
        JsonObject jsonObject = source.GetObject("transactions");

        if (jsonObject != null)
        {
            a.transactions = new Dictionary<int, SaveTransaction>();
            foreach (var item in jsonObject)
            {
                int num;
                // Keys are the numbers as text with any leading '+' removed. A key that doesn't
                // parse becomes 0, and a repeated number makes Add throw, which Create turns into
                // an empty set.
                int.TryParse(item.Key.TrimStart('+'), out num);
                var value = SaveTransaction.DeserializeJson(item.Value.Obj);
                a.transactions.Add(num, value);
            }
        }

        a.OnDeserialized();
        return a;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("SaveTransactions"));
        if (this.lastTransactionNumber != 0)
        {
            jsonObject.Add("lastTransactionNumber", new JSONValue((long)this.lastTransactionNumber));
        }
        if (this.transactions != null)
        {
            JsonObject json = new JsonObject();
            foreach (var item in transactions)
            {
                if (item.Value != null)
                {
                    // Entries whose value is null are skipped, so they disappear after the next
                    // Save.
                    json.Add(item.Key.ToString(), new JSONValue(item.Value.SerializeJson()));
                }
            }

            jsonObject.Add("transactions", new JSONValue(json));
        }

        return jsonObject;
    }

    /// <summary>
    /// Example: with lastTransactionNumber at 4, the record goes under 5, 5 is returned, and the
    /// set is saved at once.
    /// </summary>
    public int StartTransaction(SaveTransaction transaction)
    {
        lastTransactionNumber += 1;
        this.transactions.Add(lastTransactionNumber, transaction);
        Save();
        return lastTransactionNumber;
    }

    public void FinishTransaction(int transaction)
    {
        // Remove ignores an unknown number, but the set is still saved.
        this.transactions.Remove(transaction);
        Save();
    }


    public static SaveTransactions Create()
    {
        try
        {
            string value = Prefs.GetString(PrefsKind.SaveTransactions, string.Empty);

            if (!string.IsNullOrEmpty(value))
            {
                return Deserialize(value);
            }
            return new SaveTransactions();
        }
        catch (Exception exception)
        {
            // Any failure while reading or parsing is logged and replaced by an empty set, so the
            // stored records are ignored.
            Debug.LogError(exception);
            return new SaveTransactions();
        }
    }

    public void Save()
    {
        try
        {
            string value = this.Serialize();
            Prefs.SetString(PrefsKind.SaveTransactions, value);
            Prefs.Save();
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
        }
    }

    public bool HasHash(string saveHash)
    {
        foreach (KeyValuePair<int, SaveTransaction> element in this.transactions)
        {
            // Uses ordinal string equality, so a null saveHash matches only records whose
            // LocalSaveHash is null.
            if (element.Value.LocalSaveHash == saveHash)
            {
                return true;
            }
        }
        return false;
    }

    public void LogTransactions()
    {
        foreach (var item in transactions)
        {
            Debug.Log("SAVE: transaction " + item.Key + ": " + item.Value);
        }
        Debug.Log("SAVE: transaction list done. Current index = " + lastTransactionNumber);
    }
}
