using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the popups the game shows from the prefabs of the current PopupManager, and loads the
/// face pictures shipped under Resources/Faces.
/// </summary>
public static class PrefabLibrary
{
	private static readonly List<IngamePopupGeneral> persistentPopups = new List<IngamePopupGeneral>();

	/// <summary>
	/// A new copy of the popup's prefab under the popup's parent (the NGUI root, or the canvas for
	/// uGUI popups). A persistent popup is made once and its copy given out again. Null, with an
	/// error logged, when the prefab is missing.
	/// </summary>
	public static IngamePopupGeneral GetPreloadedPopup(Type type)
	{
		IngamePopupGeneral prefab = PopupManager.GetPopup(type, true);
		if (prefab == null)
		{
			return null;
		}
		persistentPopups.RemoveAll(p => p == null);
		if (prefab.persistent)
		{
			IngamePopupGeneral existing = persistentPopups.Find(p => p.GetType() == type);
			if (existing != null)
			{
				return existing;
			}
		}
		GameObject parent = prefab.GetPopupParent();
		if (parent == null)
		{
			parent = GuiBase.GetPopupParent();
		}
		GameObject go = NGUITools.AddChild(parent, prefab.gameObject);
		go.name = prefab.name;
		IngamePopupGeneral popup = (IngamePopupGeneral)go.GetComponent(type);
		if (popup.persistent)
		{
			persistentPopups.Add(popup);
		}
		return popup;
	}

	/// <summary>
	/// A face picture by name ("icon256", "UnknownFace", "dragon-monster-icon300"), or null.
	/// </summary>
	public static Texture2D GetFace(string faceName)
	{
		return Resources.Load<Texture2D>("Faces/" + faceName);
	}
}
