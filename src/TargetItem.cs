using UnityEngine;

/// <summary>
/// Base of the goal panels that count one kind of item down to zero. The count comes from the
/// running game logic, or from the level config before the game runs; the labels follow it.
/// </summary>
public abstract class TargetItem : MonoBehaviour
{
	public UILabel count;
	public UISprite icon;
	public Color colorZero = Color.green;
	public Color colorMany = Color.white;

	internal LevelConfig currentLevelCod;
	protected ItemCount virtualItemCount;
	protected int newCount;
	protected int currentCount;

	public abstract void SetNewCount();
	public abstract ItemCount GetVirtualItemCount();
	public abstract void SyncLabels();

	public void SetCurrentLevel(LevelConfig level)
	{
		currentLevelCod = level;
		Refresh();
	}

	protected void SetSprite(string spriteName)
	{
		if (icon != null)
		{
			icon.spriteName = spriteName;
		}
	}

	void Start()
	{
		if (currentLevelCod == null)
		{
			currentLevelCod = The.levelAbstract as LevelConfig;
		}
		if (currentLevelCod != null || GameLogicAbstract.GameInProgress())
		{
			Refresh();
		}
	}

	void Update()
	{
		if (!GameLogicAbstract.GameInProgress())
		{
			return;
		}
		SetNewCount();
		if (newCount != currentCount)
		{
			currentCount = newCount;
			SyncLabels();
		}
	}

	void Refresh()
	{
		SetNewCount();
		currentCount = newCount;
		SyncLabels();
	}
}
