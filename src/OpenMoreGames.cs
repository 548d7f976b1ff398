/*
 * Opens the more-games popup on a click or press, unless another popup is showing.
 */
using UnityEngine;

public class OpenMoreGames : MonoBehaviour 
{
	void OnMouseDown()
	{
		if(IngamePopupGeneral.PopupsShown())
		{
			return;
		}

		ZenmerexPopupMoreGames5.ShowPopup();	
	}
	
	private void OnPress( bool isPressed )
	{
		if (isPressed)
		{
			OnMouseDown( );
		}
	}
} 
