using System.Collections.Generic;

/// <summary>
/// Picks one offer at random, each with a chance proportional to its weight.
/// </summary>
public class WeightedChance
{
	readonly List<KeyValuePair<OfferData, int>> entries = new List<KeyValuePair<OfferData, int>>();
	int total;

	public void Add(OfferData offer, int chance)
	{
		if (chance <= 0)
		{
			return;
		}
		entries.Add(new KeyValuePair<OfferData, int>(offer, chance));
		total += chance;
	}

	/// <summary>
	/// Null when nothing with a positive weight was added.
	/// </summary>
	public OfferData GetValue()
	{
		if (total <= 0)
		{
			return null;
		}
		var roll = UnityEngine.Random.Range(0, total);
		foreach (var entry in entries)
		{
			if (roll < entry.Value)
			{
				return entry.Key;
			}
			roll -= entry.Value;
		}
		return null;
	}
}
