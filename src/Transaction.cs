/*
 * Records one change to a wealth balance as JSON: the WealthType, the delta, the resulting
 * balance, and a transaction type kept as a string. The enum travels as its name, passed through
 * the Utils encode and decode helpers. The TransactionType given to the constructor is stored by
 * its name.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class Transaction : AbstractRequest
{
    public WealthType type;
    public int delta;
    public int balance;
    public string txType;

    public Transaction()
    {
    }

    public Transaction(WealthType type, int delta, int balance, TransactionType txType)
    {
        this.type = type;
        this.delta = delta;
        this.balance = balance;
        this.txType = txType.ToString();
    }

    public new static Transaction Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return Transaction.DeserializeJson(jsonObject);
    }

    public new static Transaction DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        Transaction transaction = new Transaction();
        // RUBIES is the fallback. An empty decoded name keeps it, and a name that Enum.Parse
        // rejects is logged and keeps it too.
        transaction.type = WealthType.RUBIES;
        try
        {
            string text = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
            if (!(text == string.Empty))
            {
                transaction.type = (WealthType)Enum.Parse(typeof(WealthType), text);
            }
        }
        catch (Exception exception)
        {
            Debug.LogError("Enum parse error " + exception);
        }
        // The stored long is cast to int unchecked, so a value outside int range wraps instead of
        // failing.
        transaction.delta = (int)source.GetLong("delta");
        transaction.balance = (int)source.GetLong("balance");
        transaction.txType = source.GetString("txType");
        return transaction;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public override string url { get { return "wealth"; } }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("Transaction"));
        jsonObject.Add("type", new JSONValue(Utils.EncodeNonAsciiCharacters(this.type.ToString())));
        // A delta or balance of zero is left out of the output, as is a null txType, while the
        // type name is always written.
        if (this.delta != 0)
        {
            jsonObject.Add("delta", new JSONValue((long)this.delta));
        }
        if (this.balance != 0)
        {
            jsonObject.Add("balance", new JSONValue((long)this.balance));
        }
        if (this.txType != null)
        {
            jsonObject.Add("txType", new JSONValue(this.txType));
        }
        return jsonObject;
    }
}
