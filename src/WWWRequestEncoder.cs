using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;

/// <summary>
/// Turns requests into HTTP posts to the game server and its answers back into objects. A request
/// goes to The.config.serverUrl + its url as the JSON its Serialize writes, with its headers (the
/// login token of a wrapped request). An answer tagged "ErrorRequest", or any answer with an error
/// status, is thrown as ErrorException.
/// </summary>
public static class WWWRequestEncoder
{
	/// <summary>
	/// Null for a null request. The post is sent by the first WaitForResponse.
	/// </summary>
	public static WWWRequest EncodeRequestWWWPost(AbstractRequest request)
	{
		return request == null ? null : EncodeRequestWWWPost(request, request.Serialize());
	}

	internal static WWWRequest EncodeRequestWWWPost(AbstractRequest request, string body)
	{
		string url = The.config.serverUrl.TrimEnd('/') + "/" + request.url;
		var www = new HTTP.Request("POST", url, Encoding.UTF8.GetBytes(body));
		www.SetHeader("Content-Type", "application/json; charset=utf-8");
		if (request.additionalHeaders != null)
		{
			foreach (var header in request.additionalHeaders)
				www.SetHeader(header.Key, header.Value);
		}
		return new WWWRequest(request, www);
	}

	/// <summary>
	/// default(T) while there is no answer (not sent, or the server was not reached).
	/// </summary>
	public static T DecodeResponse<T>(WWWRequest request, Func<string, T> deserialize)
	{
		if (request == null || request.www.response == null)
			return default(T);
		string text = request.ResponseText();
		ThrowOnError(text, request.www.response.status);
		return deserialize(text);
	}

	/// <summary>
	/// An answer that is a JSON array, each element read by deserializeJson.
	/// </summary>
	public static List<T> DecodeResponseArray<T>(WWWRequest request, Func<JsonObject, T> deserializeJson)
	{
		if (request == null || request.www.response == null)
			return null;
		string text = request.ResponseText();
		ThrowOnError(text, request.www.response.status);
		JSONArray array = JSONArray.Parse(text);
		if (array == null)
			return null;
		var result = new List<T>();
		foreach (JSONValue value in array)
			result.Add(deserializeJson(value.Obj));
		return result;
	}

	/// <summary>
	/// The text of a raw answer (for example a stored save).
	/// </summary>
	public static string DecodeRequest(byte[] responseData)
	{
		string text = responseData == null ? null : Encoding.UTF8.GetString(responseData);
		ThrowOnError(text, 200);
		return text;
	}

	/// <summary>
	/// The error the answer of a finished request carries, or null when it carries none.
	/// </summary>
	internal static ErrorException GetError(WWWRequest request)
	{
		try
		{
			ThrowOnError(request.ResponseText(), request.www.response.status);
			return null;
		}
		catch (ErrorException e)
		{
			return e;
		}
	}

	static void ThrowOnError(string text, int status)
	{
		if (!string.IsNullOrEmpty(text) && text.TrimStart().StartsWith("{"))
		{
			JsonObject obj = JsonObject.Parse(text);
			if (obj != null && obj.GetString("_t") == "ErrorRequest")
				throw new ErrorException(ErrorRequest.DeserializeJson(obj));
		}
		if (status < 200 || status >= 300)
			throw new ErrorException(status, "HTTP " + status);
	}
}
