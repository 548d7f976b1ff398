/// <summary>
/// Request for the customPrices/get endpoint whose url appends gameId to the query string as is.
/// </summary>
public class CustomPricesRequest : AbstractRequest
{
    public string gameId;

    public CustomPricesRequest(string gameId)
    {
        this.gameId = gameId;
    }

    override public string url
    {
        get
        {
            return "customPrices/get?gameId=" + this.gameId;
        }
    }

    public static AbstractRequest CreateRequest(string gameId)
    {
        return new CustomPricesRequest(gameId);
    }
}
