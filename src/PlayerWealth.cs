using System;

/// <summary>
/// The player's balances and perks (enchants), as Wealth reads and changes them.
/// </summary>
public interface PlayerWealth
{
	int Get(WealthType resourceType);
	void Set(WealthType resourceType, int amount);
	bool Fits(WealthType resourceType, int value);
	bool Consume(WealthType resourceType, int value, TransactionType type);
	void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when);
	bool HasEnchant(WealthType itemType);
	void GiveEnchant(WealthType itemType);
	void RemoveEnchant(WealthType itemType);
}
