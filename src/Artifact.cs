using Boomlagoon.JSON;

/// <summary>
/// An item the player owns. Level is its strength (the ruby multiplier's factor); a duration in
/// hours above 0 makes it expire that long after it was given.
/// </summary>
public class Artifact
{
	public ArtifactKind ArtifactKind;
	public int Level;
	public int duration;
	public long created;

	public Artifact()
	{
	}

	public Artifact(ArtifactKind artifactKind, int level, int duration)
	{
		ArtifactKind = artifactKind;
		Level = level;
		this.duration = duration;
		created = Utils.GetUnixTime();
	}

	public bool CanExpire()
	{
		return duration > 0;
	}

	public bool IsExpired()
	{
		return CanExpire() && Utils.GetUnixTime() >= created + duration * 3600L;
	}

	public static Artifact DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new Artifact();
		result.ArtifactKind = CandyHelper.ReadEnum(source, "ArtifactKind", ArtifactKind.None);
		result.Level = (int)source.GetLong("Level");
		result.duration = (int)source.GetLong("duration");
		result.created = source.GetLong("created");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "Artifact");
		result.Add("ArtifactKind", Utils.EncodeNonAsciiCharacters(ArtifactKind.ToString()));
		if (Level != 0) { result.Add("Level", (long) Level); }
		if (duration != 0) { result.Add("duration", (long) duration); }
		if (created != 0) { result.Add("created", created); }
		return result;
	}
}
