/*
 * Holds a win/lose rate for each integer level and writes the rates to a JSON object tagged with
 * its type name.
 */
using System.Runtime;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class ServerLevelInfo
{
    public Dictionary<int, float> levelWinLoseRate = new Dictionary<int, float>();

	public string Serialize(){
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();

		result.Add("_t", "ServerLevelInfo");
		
		if(levelWinLoseRate != null)
		{
			JsonObject JlevelWinLoseRate = new JsonObject();
			foreach (var item in levelWinLoseRate)
				JlevelWinLoseRate.Add(item.Key.ToString(), item.Value.ToString());
			
			result.Add("levelWinLoseRate", JlevelWinLoseRate);
		}

		return result;
	}
}
