using Boomlagoon.JSON;

namespace ServerSaveRequests
{
	/// <summary>
	/// Stores the player's progress on the server at "save/save": the save text, its description and
	/// format, its hash and the hash of the save it replaces. The server refuses with
	/// "NewerSaveExists" when lastSaveHash is not the save it holds; it answers with SaveLogInfo.
	/// </summary>
	public class SaveProgressRequest : AbstractRequest
	{
		public string data;
		public string desc;
		public string currentSaveHash;
		public string lastSaveHash;
		public int format;

		public SaveProgressRequest() { }

		public static SaveProgressRequest Deserialize(string s)
		{
			return DeserializeJson(JsonObject.Parse(s));
		}

		public static SaveProgressRequest DeserializeJson(JsonObject source)
		{
			if (source == null)
				return null;
			return new SaveProgressRequest() {
				data = source.GetString("data"),
				desc = source.GetString("desc"),
				currentSaveHash = source.GetString("currentSaveHash"),
				lastSaveHash = source.GetString("lastSaveHash"),
				format = (int)source.GetLong("format"),
			};
		}

		public override string Serialize()
		{
			return SerializeJson().ToString();
		}

		public JsonObject SerializeJson()
		{
			JsonObject result = new JsonObject();
			result.Add("_t", "SaveProgressRequest");
			if (data != null)
				result.Add("data", data);
			if (desc != null)
				result.Add("desc", desc);
			if (currentSaveHash != null)
				result.Add("currentSaveHash", currentSaveHash);
			if (lastSaveHash != null)
				result.Add("lastSaveHash", lastSaveHash);
			if (format != 0)
				result.Add("format", (long)format);
			return result;
		}

		public override string url { get { return "save/save"; } }
	}
}
