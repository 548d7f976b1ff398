using System.Collections;
using UnityEngine;

/// <summary>
/// A level's intro comic told page by page: each page comes in with its balloon, or stays for
/// pageTime when it has none; a tap shortens a step. The comic finishes after the last page.
/// </summary>
public class LevelComix : ComixAbstract
{
	public float pageTime = 3f;

	protected override void StartLevelComix()
	{
		StartCoroutine(ShowPages());
	}

	IEnumerator ShowPages()
	{
		for (int page = 0; page < comixPages.Count; page++)
		{
			yield return StartCoroutine(ShowPage(page));
			if (page < dialogBaloons.Count && dialogBaloons[page] != null)
			{
				yield return StartCoroutine(ShowBubble(page));
			}
			else
			{
				yield return StartCoroutine(WaitForPage(pageTime));
			}
		}
		Finish();
	}
}
