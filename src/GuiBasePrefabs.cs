using UnityEngine;

/// <summary>
/// The scene's prefabs that GuiBase and UIUtils spawn: the big flying text and the screen blocker
/// shown while a blocking timeout runs. The last one to wake is used.
/// </summary>
public class GuiBasePrefabs : MonoBehaviour
{
	public static GuiBasePrefabs instance;

	public TextAnimation bigTextPrefab;
	public BlockScreen blockScreenPrefab;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
