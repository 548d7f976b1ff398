/*
 * Holds one gate as four integer cell coordinates and turns it into JSON and back; Serialize is
 * SerializeJson as text, and coordinates equal to zero are left out when writing.
 */
using Boomlagoon.JSON;

/// <summary>
/// A pair of board cells: items entering the input cell come out of the output cell.
/// </summary>
[System.Serializable]
public class Gate
{
	public int inputColumn;
	public int inputRow;
	public int outputColumn;
	public int outputRow;

	public static Gate DeserializeJson(JsonObject source)
	{
		// A null source gives a null gate, not a gate at zero coordinates.
		if (source == null) { return null; }
		var result = new Gate();
		result.inputColumn = (int)source.GetLong("inputColumn");
		result.inputRow = (int)source.GetLong("inputRow");
		result.outputColumn = (int)source.GetLong("outputColumn");
		result.outputRow = (int)source.GetLong("outputRow");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		// Example: input column 0, row 2 and output column 3, row 0 are written as
		// {"inputRow":2,"outputColumn":3}.
		if (inputColumn != 0) { result.Add("inputColumn", (long) inputColumn); }
		if (inputRow != 0) { result.Add("inputRow", (long) inputRow); }
		if (outputColumn != 0) { result.Add("outputColumn", (long) outputColumn); }
		if (outputRow != 0) { result.Add("outputRow", (long) outputRow); }
		return result;
	}
}
