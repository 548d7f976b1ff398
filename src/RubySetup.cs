using System.Collections.Generic;

/// <summary>
/// The game's prices in rubies: boosters (bought three at a time) and the starting balance.
/// The game sells no gold packs and no star exchange.
/// </summary>
public class RubySetup : RubySetupAbstract
{
	private readonly Dictionary<SpellKind, int> boosterPrices = new Dictionary<SpellKind, int>
	{
		{ SpellKind.Killer, 12 },
		{ SpellKind.AddMoves, 9 },
		{ SpellKind.AddTime, 9 }
	};

	private readonly List<GoldPackConfig> goldExchangeRates = new List<GoldPackConfig>();
	private readonly List<KeyValuePair<int, int>> starsExchangeRates = new List<KeyValuePair<int, int>>();

	public override int GetBoosterPrice(SpellKind spellKind)
	{
		int price;
		boosterPrices.TryGetValue(spellKind, out price);
		return price;
	}

	public override int GetBoosterCount(SpellKind spellKind)
	{
		return 3;
	}

	public override List<SpellKind> GetBoosters()
	{
		return new List<SpellKind>(boosterPrices.Keys);
	}

	public override List<GoldPackConfig> GoldExchangeRates
	{
		get { return goldExchangeRates; }
	}

	public override GoldPackConfig GetGoldExchangeRate(GoldPack pack)
	{
		return goldExchangeRates.Find(rate => rate.Pack == pack);
	}

	public override List<KeyValuePair<int, int>> StarsExchangeRates
	{
		get { return starsExchangeRates; }
	}

	/// <summary>
	/// Rubies for the given number of stars; 0 when no rate lists it.
	/// </summary>
	public override int GetStarsExchangeRate(int stars)
	{
		foreach (var rate in starsExchangeRates)
		{
			if (rate.Key == stars)
			{
				return rate.Value;
			}
		}
		return 0;
	}

	public override int StartingRubies()
	{
		return 20;
	}
}
