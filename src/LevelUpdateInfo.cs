/*
 * Holds a version number and a map from level keys to integers, converting both to and from a JSON
 * object.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class LevelUpdateInfo
{
	public int version;
	public Dictionary<string, int> levels = new Dictionary<string, int>();
	
	public static LevelUpdateInfo Deserialize(string s){
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static LevelUpdateInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;

		LevelUpdateInfo obj = new LevelUpdateInfo();
		// Numbers arrive as longs and are cast to int.
		obj.version = (int)source.GetLong("version");
		
		JsonObject levels = source.GetObject("levels");
		// When there is no levels object, the map keeps its empty initial value.
		if (levels != null)
		{
			obj.levels = new Dictionary<string, int>();
			foreach (KeyValuePair<string, JSONValue> entry in levels)
			{
				string key = entry.Key;
				int value = (int)entry.Value.Long;
				obj.levels.Add(key, value);
			}
		}
		
		return obj;
	}
	
	public string Serialize(){
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();

		// Tags the output with its type name.
		result.Add("_t", "LevelUpdateInfo");
		
		// A zero version is left out of the output.
		if(version != default(int))
			result.Add("version", (Int64)version);
		if(levels != null)
		{
			JsonObject Jlevels = new JsonObject();
			foreach (var item in levels)
				Jlevels.Add(item.Key.ToString(), (Int64)item.Value);
			
			result.Add("levels", Jlevels);
		}
		return result;
	}
}
