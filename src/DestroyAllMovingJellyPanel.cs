using UnityEngine;

/// <summary>
/// Target panel for clearing moving jelly. Its count comes from The.gameLogic during play, or from
/// the level data with a warning otherwise. SetNewCount mirrors that count into newCount and a
/// MovingJelly ItemCount. SyncLabels shows currentCount in both labels, with colorZero once it is
/// not positive.
/// </summary>
public class DestroyAllMovingJellyPanel : TargetItem 
{
	public UILabel leftJellies;

	private int GetTotalNoOfMovingJellies()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			Debug.LogWarning("no The.gameLogic found for TotalNoOfMovingJellies item");
			return currentLevelCod.GetTotalNoOfMovingJellies();
		}
		return The.gameLogic.TotalNoOfMovingJellies;
	}

	public override void SetNewCount()
	{
		newCount = GetTotalNoOfMovingJellies();
		GetVirtualItemCount().Count=newCount;
	}

	public override ItemCount GetVirtualItemCount ()
	{
		// Created once; the icon is taken from the MovingJelly cell sprite, not an item sprite.
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.MovingJelly, Count=0};
			SetSprite(GameLogic.GetSpriteCell(CellKind.MovingJelly, ColorKind.None));
		}
		return virtualItemCount;
	}

	public override void SyncLabels()
	{
		if(leftJellies != null)
		{
			leftJellies.text = string.Format(Localization.Get("TargetsLeft"),currentCount);
			if(currentCount <= 0)
			{
				leftJellies.color = colorZero;
			}
			else
			{
				leftJellies.color = colorMany;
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
