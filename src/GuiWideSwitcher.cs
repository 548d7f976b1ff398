using UnityEngine;

[ExecuteInEditMode]

public class GuiWideSwitcher : MonoBehaviour 
{
	public GameObject WideUI;
	public GameObject TallUI;

	void Awake()
	{
		SwitchGameObjects();
	}
	
	/// <summary>
	/// In the editor, while not playing, this runs every frame so the layout follows the game view
	/// size.
	/// </summary>
	void Update()
	{
		if(!Application.isPlaying
			&& Application.isEditor)
		{
			SwitchGameObjects();
		}
	}

	void SwitchGameObjects()
	{
		if(WideUI != null
			&& TallUI != null)
		{
			if(ScreenSizeListener.IsWide())
			{
				// Toggles only when the layouts are not already in the wanted state, so the switch and its
				// log happen once per change.
				if(!WideUI.activeSelf || TallUI.activeSelf)
				{
					NGUITools.SetActiveSelf(WideUI, true);
					NGUITools.SetActiveSelf(TallUI, false);
					Debug.Log("Switched to Horizontal GUI");
				}
			}
			else
			{
				if(!TallUI.activeSelf || WideUI.activeSelf)
				{
				    NGUITools.SetActiveSelf(WideUI, false);
				    NGUITools.SetActiveSelf(TallUI, true);
					Debug.Log("Switched to Vertical GUI");
				}
			}
		}
	}
}
