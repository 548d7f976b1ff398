using UnityEngine;

public class AuthData
{
    /// <summary>
    /// Serialized login token (login token JSON) used in requests to authorize client
    /// </summary>
    internal string loginToken;

    public AuthData(string loginToken)
    {
        this.loginToken = loginToken;
    }

    /// <summary>
    /// Every wrapped request carries the token in the loginToken header.
    /// </summary>
    internal void WrapRequest (AbstractRequest request)
    {
        request.AddHeader("loginToken", loginToken);
    }
}
