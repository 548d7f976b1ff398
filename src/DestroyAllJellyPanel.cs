/*
 * Target panel for clearing all jelly. The total comes from the live game logic, or silently from
 * the level data when no game is running. SetNewCount puts that total into newCount and the Jelly
 * ItemCount. SyncLabels writes currentCount to both labels, coloured colorZero once it is zero or
 * below.
 */
using UnityEngine;

public class DestroyAllJellyPanel : TargetItem 
{
	public UILabel leftJellies;

	private int GetTotalNoOfJellies()
	{
		if(!GameLogicAbstract.GameInProgress())
		{
			return currentLevelCod.GetTotalNoOfJellies();
		}
		return The.gameLogic.TotalNoOfJellies;
	}

	public override void SetNewCount()
	{
		newCount = GetTotalNoOfJellies();
		GetVirtualItemCount().Count=newCount;
	}

	private CellKind GetTargetJellyCellKind()
	{
		// Fixed to Jelly1, so the panel icon is always the Jelly1 cell sprite.
		return CellKind.Jelly1;

	}

	public override ItemCount GetVirtualItemCount ()
	{
		if(virtualItemCount == null)
		{
			virtualItemCount = new ItemCount() {ItemKind = ItemKind.Jelly, Count=0};
			// Uses the cell sprite lookup rather than the item one, since the target is a cell
			// kind.
			SetSprite(GameLogic.GetSpriteCell(GetTargetJellyCellKind(), ColorKind.None));
		}
		return virtualItemCount;
	}

	public override void SyncLabels()
	{
		if(leftJellies != null)
		{
			leftJellies.text = string.Format(Localization.Get("GlassLeft"),currentCount);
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
