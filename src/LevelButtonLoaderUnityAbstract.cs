using UnityEngine;

/// <summary>
/// A level's place on the map. CampaignMapUnity puts a level button under it and calls
/// UpdateLevelButton, which hands the button this place's level and completion objects.
/// </summary>
public abstract class LevelButtonLoaderUnityAbstract : MonoBehaviour
{
	public int subLevelIndex;
	public int designIndex;
	public GameObject textureOnCompleted;
	public GameObject activateOnCompleted;

	[HideInInspector]
	public LevelButtonNew levelButton;

	protected abstract string GenerateDesiredButtonName();

	public abstract void SetLevelToInternalLevelButton();

	public abstract int GetTotalLevelIndex();

	/// <summary>
	/// sortZ moves later levels slightly toward the camera, so overlapping buttons draw in level
	/// order.
	/// </summary>
	public void UpdateLevelButton(bool sortZ)
	{
		gameObject.name = GenerateDesiredButtonName();
		if (levelButton == null)
		{
			return;
		}
		levelButton.subLevelIndex = subLevelIndex;
		if (textureOnCompleted != null)
		{
			levelButton.textureOnCompleted = textureOnCompleted;
		}
		var unityButton = levelButton as LevelButtonNewUnity;
		if (unityButton != null && activateOnCompleted != null)
		{
			unityButton.activateOnCompleted = activateOnCompleted;
		}
		SetLevelToInternalLevelButton();
		if (sortZ)
		{
			var position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, position.y, -0.01f * GetTotalLevelIndex());
		}
	}
}
