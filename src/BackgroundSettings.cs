/*
 * Keeps a static reference to the most recently awakened instance and swaps the UI background
 * sprite by kind. SetBackground looks up the matching entry in the list, and leaves the current
 * sprite unchanged when the renderer or a matching image is missing.
 */
using UnityEngine;
using System.Collections.Generic;


public enum BackgroundKind
{
    None = -1,
    Main = 0,
    TimeLimitLevel = 1,
}

[System.Serializable]
public class BackgroundEntry
{
    public BackgroundKind backgroundKind;
    public Sprite        image;
}

public class BackgroundSettings : MonoBehaviour
{
	static BackgroundSettings instance;

	public SpriteRenderer   uiBackground;
	public List<BackgroundEntry> backgrounds;

	#region PublicInterface

	public static BackgroundSettings GetInstance ()
	{
		return instance;
	}

	#endregion

	#region Private

	Sprite GetImage (BackgroundKind backgroundKind)
	{
        if (backgrounds == null)
            return null;

        // The first entry with the requested kind wins, so later duplicates of a kind are ignored.
        foreach(BackgroundEntry entry in backgrounds) {
            if (entry.backgroundKind == backgroundKind)
                return entry.image;
        }

        return null;
    }

	#endregion

	public void Awake ()
	{
		instance = this;
	}

	public void SetBackground (BackgroundKind backgroundKind)
	{
		if (uiBackground == null)
			return;

		Sprite skin = GetImage(backgroundKind);
		if (skin == null)
			return;

		uiBackground.sprite = skin;
	}
}
