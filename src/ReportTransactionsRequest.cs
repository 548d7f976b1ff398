/*
 * Defines a request addressed to the "wealth" url whose JSON body carries only its "_t" type tag.
 * GetReportTransactionsRequest builds one from the given list and returns whatever AbstractRequest
 * Server.WrapRequest makes of it.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ReportTransactionsRequest : AbstractRequest
{
    public ReportTransactionsRequest()
    {
    }

    public ReportTransactionsRequest(List<AbstractRequest> transactions)
    {
    }

    public new static ReportTransactionsRequest Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return ReportTransactionsRequest.DeserializeJson(jsonObject);
    }

    public new static ReportTransactionsRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // No fields are read, so any JSON object yields the same empty request.
        return new ReportTransactionsRequest();
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("ReportTransactionsRequest"));
        return jsonObject;
    }

    public override string url
    {
        get
        {
            return "wealth";
        }
    }

    /// <summary>
    /// The returned object is the one from Server.WrapRequest, not the ReportTransactionsRequest
    /// itself.
    /// </summary>
    public static AbstractRequest GetReportTransactionsRequest(List<AbstractRequest> transactionsCopy)
    {
        ReportTransactionsRequest request = new ReportTransactionsRequest(transactionsCopy);
        return Server.WrapRequest(request);
    }
}
