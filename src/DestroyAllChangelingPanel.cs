/*
 * Target panel for removing every changeling. The remaining total comes from The.gameLogic during
 * play, or from currentLevelCod with a logged warning otherwise. SetNewCount copies that total
 * into newCount and into the AnyChangeling ItemCount. SyncLabels prints currentCount in both
 * labels, coloured colorZero once nothing is left.
 */
using UnityEngine;

public class DestroyAllChangelingPanel : TargetItem
{
	public UILabel leftChangelings;

	private int GetTotalNoOfChangelings()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			Debug.LogWarning("no The.gameLogic found for jelly item");
			return currentLevelCod.GetTotalNoOfChangelings();
		}
		return The.gameLogic.TotalNoOfChangelings;
	}

	public override void SetNewCount()
	{
		newCount = GetTotalNoOfChangelings();
		GetVirtualItemCount().Count=newCount;
	}

	public override ItemCount GetVirtualItemCount ()
	{
		// Lazily created with count 0; the AnyChangeling icon is applied only on this first call.
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.AnyChangeling, Count=0};
			SetSprite(GameLogic.GetSprite(ItemKind.AnyChangeling, ColorKind.None));
		}
		return virtualItemCount;
	}

	public override void SyncLabels()
	{
		if(leftChangelings != null)
		{
			leftChangelings.text = string.Format(Localization.Get("TargetsLeft"),currentCount);
			if(currentCount <= 0)
			{
				leftChangelings.color = colorZero;
			}
			else
			{
				leftChangelings.color = colorMany;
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
