/*
 * Reads and writes one level goal as JSON. DeserializeJson builds it from the WinCondition name
 * and the TargetCandies array, and SerializeJson writes those same two keys back.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One goal of a level: a win condition and, for the target-item conditions, the items it needs.
/// </summary>
[System.Serializable]
public class WinTarget
{
	public WinCondition WinCondition;
	public List<ItemCount> TargetCandies = new List<ItemCount>();

	public static WinTarget DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new WinTarget();
		result.WinCondition = CandyHelper.ReadEnum(source, "WinCondition", WinCondition.None);
		var TargetCandiesJsonElements = source.GetArray("TargetCandies");
		// Without the array, the list stays empty rather than null.
		if (TargetCandiesJsonElements != null)
		{
			foreach (var targetCandyJson in TargetCandiesJsonElements)
			{
				result.TargetCandies.Add(ItemCount.DeserializeJson(targetCandyJson.Obj));
			}
		}
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		// The enum name passes through the non-ASCII escaping like the other JSON strings.
		result.Add("WinCondition", Utils.EncodeNonAsciiCharacters(WinCondition.ToString()));
		// A null list omits the key, which reading turns back into an empty list.
		if (TargetCandies != null)
		{
			var TargetCandiesJsonElements = new JSONArray();
			foreach (var targetCandy in TargetCandies)
			{
				if (targetCandy != null)
				{
					TargetCandiesJsonElements.Add(targetCandy.SerializeJson());
				}
				else
				{
					// Null items are written as JSON nulls, so the array keeps its length and
					// order.
					TargetCandiesJsonElements.Add(new JSONValue((JsonObject) null));
				}
			}
			result.Add("TargetCandies", TargetCandiesJsonElements);
		}
		return result;
	}
}
