using System.Text;
using UnityEngine;

/// <summary>
/// Base of the goal panels of the target-item conditions: lists the items the level asks for.
/// </summary>
public abstract class TargetItemsPanel : MonoBehaviour
{
	public UILabel targets;

	internal LevelConfig currentLevel;

	public void SetCurrentLevel(LevelConfig level)
	{
		currentLevel = level;
		if (targets == null || level == null)
		{
			return;
		}
		var text = new StringBuilder();
		foreach (var wave in level.TargetCandies)
		{
			Utils.AppendLine(text, CandyHelper.GetItemCountDescription(wave));
		}
		targets.text = text.ToString().Trim();
	}
}
