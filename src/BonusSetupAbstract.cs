/// <summary>
/// Subclasses return bonuses by kind or hidden id; hidden-bonus clicks default to nothing.
/// </summary>
public abstract class BonusSetupAbstract
{
    public abstract Bonus GetBonus(BonusKind bonusKind);

    public abstract Bonus GetHiddenBonus(string bonusId);

    public virtual void HiddenBonusOnClick(string bonusId)
    {
    }
}
