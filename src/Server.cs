using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends requests to the game server. Each send runs as a coroutine (on the Integration object);
/// its callback runs when the answer arrives and is not called when the server could not be
/// reached. A null request (one made while signed out) is not sent.
/// </summary>
public static class Server
{
	/// <summary>
	/// Adds the login token of the current session to the request. Null while signed out, so a
	/// request made then is not sent.
	/// </summary>
	public static AbstractRequest WrapRequest(AbstractRequest request)
	{
		if (Auth.currentAuth == null)
			return null;
		Auth.currentAuth.WrapRequest(request);
		return request;
	}

	public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> callback = null)
	{
		if (request == null)
		{
			Debug.Log("Server: request not sent, not signed in");
			return;
		}
		Integration.StartCoroutine(SendCoroutine(WWWRequestEncoder.EncodeRequestWWWPost(request), callback));
	}

	/// <summary>
	/// callback gets the raw bytes of the answer.
	/// </summary>
	public static void SendPostRequestBytes(AbstractRequest request, Action<byte[]> callback)
	{
		if (request == null)
		{
			Debug.Log("Server: request not sent, not signed in");
			return;
		}
		Integration.StartCoroutine(SendCoroutine(WWWRequestEncoder.EncodeRequestWWWPost(request), www => callback(www.www.response.Bytes)));
	}

	/// <summary>
	/// Sends items (each serialized by itself) as one JSON array to the url of request, with its
	/// headers.
	/// </summary>
	public static void SendPostRequestArray(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onSuccess, Action<WWWRequest> onFailure)
	{
		Integration.StartCoroutine(SendPostRequestArrayCoroutine(request, items, onSuccess, onFailure));
	}

	/// <summary>
	/// The array send as a coroutine to yield on. onFailure runs when the request is null, the
	/// server could not be reached or it answered with an error; it gets null for a null request.
	/// </summary>
	public static IEnumerator SendPostRequestArrayCoroutine(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onSuccess, Action<WWWRequest> onFailure)
	{
		if (request == null)
		{
			if (onFailure != null)
				onFailure(null);
			yield break;
		}
		var body = new StringBuilder("[");
		for (int i = 0; i < items.Count; i++)
		{
			if (i > 0)
				body.Append(",");
			body.Append(items[i].Serialize());
		}
		body.Append("]");
		WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request, body.ToString());
		yield return www.WaitForResponse();
		if (www.exception == null && WWWRequestEncoder.GetError(www) == null)
		{
			if (onSuccess != null)
				onSuccess(www);
		}
		else
		{
			Debug.LogWarning("Server: " + www.www.InfoString(false));
			if (onFailure != null)
				onFailure(www);
		}
	}

	/// <summary>
	/// Reports a won level (its config version, result and boosters used) for leaderboards and
	/// friends' scores.
	/// </summary>
	public static void ReportLevelWin(Campaign campaign, int index, int version, int patchVersion, int scores, int stars, int inMoves, int inTime, Dictionary<SpellKind, int> usedBoosters)
	{
		SendPostRequest(WrapRequest(new ReportLevelWinRequest(campaign, index, version, patchVersion, scores, stars, inMoves, inTime, usedBoosters)));
	}

	static IEnumerator SendCoroutine(WWWRequest www, Action<WWWRequest> onAnswer)
	{
		yield return www.WaitForResponse();
		if (www.exception != null)
		{
			Debug.LogWarning("Server: " + www.www.InfoString(false));
			yield break;
		}
		if (onAnswer != null)
			onAnswer(www);
	}
}
