using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scales a row of buttons so that the visible ones fit maxWidth: scale = maxWidth / (visible
/// widths + gaps), clamped to MinButtonSize..MaxButtonSize. The grid on this object, if any, gets
/// the scaled cell width; otherwise the visible buttons are laid out centred on 0.
/// </summary>
public class UIGridScaler : MonoBehaviour
{
	public int maxWidth = 720;
	public int buttonWidth = 110;
	public int buttonPadding = 12;
	public float MaxButtonSize = 1f;
	public float MinButtonSize = 0.5f;

	private UIGrid grid;
	private List<GameObject> objects = new List<GameObject>();

	public void CheckComponents()
	{
		grid = GetComponent<UIGrid>();
	}

	public void SetWidth(int newMaxWidth)
	{
		maxWidth = newMaxWidth;
	}

	public void SyncObjects(List<GameObject> newObjects)
	{
		objects = new List<GameObject>(newObjects);
	}

	/// <summary>
	/// With 720, 110 and 12, five visible buttons keep scale 1 and seven get 720 / 842 = 0.855.
	/// </summary>
	public void Sync()
	{
		List<GameObject> visible = objects.FindAll(o => o != null && o.activeSelf);
		float scale = MaxButtonSize;
		if (visible.Count > 0)
		{
			scale = maxWidth / (float)(visible.Count * buttonWidth + (visible.Count - 1) * buttonPadding);
			scale = Mathf.Clamp(scale, MinButtonSize, MaxButtonSize);
		}
		float cellWidth = (buttonWidth + buttonPadding) * scale;
		foreach (GameObject o in objects)
		{
			if (o != null)
			{
				o.transform.localScale = new Vector3(scale, scale, 1);
			}
		}
		if (grid != null)
		{
			grid.cellWidth = cellWidth;
			grid.Reposition();
			return;
		}
		for (int i = 0; i < visible.Count; i++)
		{
			Vector3 position = visible[i].transform.localPosition;
			visible[i].transform.localPosition = new Vector3((i - (visible.Count - 1) / 2f) * cellWidth, position.y, position.z);
		}
	}
}
