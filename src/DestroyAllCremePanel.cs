/*
 * Target panel for clearing all creme. While a game runs, the count comes from The.gameLogic;
 * otherwise it comes from the level data, with a warning logged. SetNewCount stores the count in
 * newCount and in an ItemCount of kind Creme1. SyncLabels shows currentCount in both labels, using
 * colorZero when it is not positive.
 */
using UnityEngine;

public class DestroyAllCremePanel : TargetItem
{
	public UILabel leftCream;

	private int GetTotalNoOfCream()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			Debug.LogWarning("no The.gameLogic found for jelly item");
			return currentLevelCod.GetTotalNoOfCreme();
		}
		return The.gameLogic.TotalNoOfCreme;
	}

	public override void SetNewCount()
	{
		newCount = GetTotalNoOfCream();
		GetVirtualItemCount().Count=newCount;
	}

	public override ItemCount GetVirtualItemCount ()
	{
		// Creme1 stands for all creme here: its sprite becomes the icon, set once on first access.
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.Creme1, Count=0};
			SetSprite(GameLogic.GetSprite(ItemKind.Creme1, ColorKind.None));
		}
		return virtualItemCount;
	}

	public override void SyncLabels()
	{
		if(leftCream != null)
		{
			leftCream.text = string.Format(Localization.Get("TargetsLeft"),currentCount);
			if(currentCount <= 0)
			{
				leftCream.color = colorZero;
			}
			else
			{
				leftCream.color = colorMany;
			}
		}
		if(count != null) {
			count.text = currentCount.ToString();
			if(currentCount <= 0)
			{
				count.color = colorZero;
			}
			else
			{
				count.color = colorMany;
			}
		}
	}
}
