/*
 * Target panel for a destroy-all-cakes goal. SetNewCount takes the cake total, read live from
 * The.gameLogic while a game runs or from the level data with a warning otherwise. It stores that
 * total in newCount and in a lazily built Cake ItemCount. SyncLabels shows currentCount in both
 * labels and switches to colorZero at zero or below.
 */
using UnityEngine;

public class DestroyAllCakeCandyPanel : TargetItem
{
	public UILabel leftPyramids;

	private int GetTotalNoOfPyramids()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			Debug.LogWarning("no The.gameLogic found for TotalNoOfPyramids item");
			return currentLevelCod.GetTotalNoOfCakes();
		}
		return The.gameLogic.TotalNoOfCakes;
	}

	public override void SetNewCount()
	{
		newCount = GetTotalNoOfPyramids();
		GetVirtualItemCount().Count=newCount;
	}

	public override ItemCount GetVirtualItemCount ()
	{
		// Built once, on the first call; that same call sets the cake sprite as the panel icon.
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.Cake, Count=0};
			SetSprite(GameLogic.GetSprite(ItemKind.Cake, ColorKind.None));
		}
		return virtualItemCount;
	}

	public override void SyncLabels()
	{
		if(leftPyramids != null)
		{
			leftPyramids.text = string.Format(Localization.Get("PyramidsLeft"),currentCount);
			if(currentCount <= 0)
			{
				leftPyramids.color = colorZero;
			}
			else
			{
				leftPyramids.color = colorMany;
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
