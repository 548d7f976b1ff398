/// <summary>
/// Why a wealth balance changed; sent to the server by name with each transaction.
/// </summary>
public enum TransactionType
{
	PurchaseRubies,
	PurchaseLives,
	ConvertRubies,
	SpendLife,
	ReturnLife,
	LifeGift,
	LifeIncomeByTimer,
	BonusIncome
}
