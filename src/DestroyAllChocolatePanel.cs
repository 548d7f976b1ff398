/*
 * Target panel for clearing all chocolate. The chocolate total is read from the running game
 * logic, or from the level definition with a warning when no game is in progress. SetNewCount
 * writes it to newCount and to the Chocolate ItemCount. SyncLabels renders currentCount in the
 * long and short labels, turning them colorZero at zero or below.
 */
using UnityEngine;

public class DestroyAllChocolatePanel : TargetItem
{
	public UILabel leftChockolate;

	private int GetTotalNoOfChocolate()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			Debug.LogWarning("no The.gameLogic found for TotalNoOfChocolate item");
			return currentLevelCod.GetTotalNoOfChocolate();
		}
		return The.gameLogic.TotalNoOfChocolate;
	}
	
	public override void SetNewCount()
	{
		newCount = GetTotalNoOfChocolate();
		GetVirtualItemCount().Count=newCount;
	}
	
	public override ItemCount GetVirtualItemCount ()
	{
		// The ItemCount and its chocolate icon are set up once and reused on later calls.
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.Chocolate, Count=0};
			SetSprite(GameLogic.GetSprite(ItemKind.Chocolate, ColorKind.None));
		}
		return virtualItemCount;
	}
	
	public override void SyncLabels()
	{
		if(leftChockolate != null)
		{
			leftChockolate.text = string.Format(Localization.Get("ChockolateLeft"),currentCount);
			if(currentCount <= 0)
			{
				leftChockolate.color = colorZero;
			}
			else
			{
				leftChockolate.color = colorMany;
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
