/*
 * Draws one board cell from a CellConfig. SetConfig hides the cell when it is unavailable.
 * Otherwise it picks the block sprite from the cell kind and toggles the item, cage and collector
 * overlays. SetPosition places the cell on a grid of CellSize units, scaled by CellScale.
 */
using UnityEngine;

public class CellConfigSprite : MonoBehaviour
{
	internal CellConfig cellConfig;
	
	public UISprite block;
	public UISprite collector;
	public UISprite item;
	public UISprite cage;

	public const int CellSize=26;
	public const float CellScale=0.33f;

	public void SetConfig(CellConfig newcellConfig)
	{
		cellConfig = newcellConfig;
		if (cellConfig.isAvalable) {
			NGUITools.SetActive(gameObject, true);
			// Cell kinds not listed here keep whatever block sprite was set before.
			switch(cellConfig.cellKind)
			{
			case CellKind.Normal: 
				block.spriteName="Block";
				break;
			case CellKind.Jelly1:
				block.spriteName="Jelly1";
				break;
			case CellKind.Jelly2:
				block.spriteName="Jelly2";
				break;
			case CellKind.Jelly3:
				block.spriteName="Jelly3";
				break;
			case CellKind.Jelly4:
				block.spriteName="Jelly4";
				break;
			case CellKind.MovingJelly:
				block.spriteName="MovingJelly";
				break;
			}

			NGUITools.SetActive(item.gameObject, true);
			item.spriteName = GameLogic.GetSprite(cellConfig.startItem, cellConfig.startColor);
			// The item overlay is shown first, then hidden again for an empty cell or for a Normal
			// item with no colour.
			switch(cellConfig.startItem)
			{
			case (ItemKind.None): 
				NGUITools.SetActive(item.gameObject, false);
				break;
			case (ItemKind.Normal): 
				if(cellConfig.startColor==ColorKind.None) {
					NGUITools.SetActive(item.gameObject, false);
				}
				break;
			}

			NGUITools.SetActive(cage.gameObject, cellConfig.cage);
			NGUITools.SetActive(collector.gameObject, cellConfig.collector);
		} else {
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	public void SetPosition(int x, int y)
	{
		// Y grows downward, so cell (2, 3) lands at (52, -78).
		transform.localPosition = new Vector2(CellSize*x, -CellSize*y);
		transform.localScale = Vector3.one*CellScale;
	}
}
