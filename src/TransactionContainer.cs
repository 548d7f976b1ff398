/*
 * Holds a queue of Transaction records and moves it to and from JSON as one array. DeserializeJson
 * turns each array element into a Transaction through Transaction.DeserializeJson and then calls
 * OnDeserialized. SerializeJson does the reverse: it tags the object with "_t" and writes each
 * element's own JSON in queue order.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class TransactionContainer : RequestDecoder<TransactionContainer>
{
    /// <summary>
    /// Starts as an empty list, so a fresh container, or one read from JSON without a
    /// transactionQueue array, reports zero rather than null.
    /// </summary>
    public List<Transaction> transactionQueue = new List<Transaction>();

    public TransactionContainer()
    {
    }

    public static new TransactionContainer Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return TransactionContainer.DeserializeJson(jsonObject);
    }

    public static new TransactionContainer DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        TransactionContainer transactionContainer = new TransactionContainer();
        JSONArray array = source.GetArray("transactionQueue");
        if (array != null)
        {
            transactionContainer.transactionQueue = new List<Transaction>();
            foreach (JSONValue jsonvalue in array)
            {
                Transaction item = Transaction.DeserializeJson(jsonvalue.Obj);
                transactionContainer.transactionQueue.Add(item);
            }
        }
        transactionContainer.OnDeserialized();
        return transactionContainer;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("TransactionContainer"));
        if (this.transactionQueue != null)
        {
            JSONArray jsonarray = new JSONArray();
            foreach (Transaction transaction in this.transactionQueue)
            {
                if (transaction != null)
                {
                    jsonarray.Add(new JSONValue(transaction.SerializeJson()));
                }
                else
                {
                    // A null entry is kept as a JSON null so the array keeps its length and order.
                    jsonarray.Add(new JSONValue((JsonObject)null));
                }
            }
            jsonObject.Add("transactionQueue", new JSONValue(jsonarray));
        }
        return jsonObject;
    }

    /// <summary>
    /// Counts every queued entry, null ones included, and throws if transactionQueue has been set
    /// to null.
    /// </summary>
    public int GetUnreportedTransactionsCount()
    {
        return this.transactionQueue.Count;
    }
}
