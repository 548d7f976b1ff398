using System;
using System.Collections;

/// <summary>
/// One request to the game server on its way: the request sent and the HTTP exchange (www) that
/// carries it. exception is set when the server could not be reached.
/// </summary>
public class WWWRequest
{
	public AbstractRequest request;
	public HTTP.Request www;

	public WWWRequest(AbstractRequest request, HTTP.Request www)
	{
		this.request = request;
		this.www = www;
	}

	public Exception exception
	{
		get { return www.exception; }
	}

	/// <summary>
	/// A coroutine: sends the request when not yet sent and waits for the answer.
	/// </summary>
	public IEnumerator WaitForResponse()
	{
		return www.WaitForResponse();
	}

	public string ResponseText()
	{
		return www.ResponseText();
	}

	public override string ToString()
	{
		return (request != null ? request.url : string.Empty) + " " + www.InfoString(false);
	}
}
