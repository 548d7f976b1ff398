// Stands in for NGUI's UIScrollView: a panel whose content moves as it is dragged, and goes back
// to where it started on ResetPosition.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector3? mStart;

	void Awake() { mStart = transform.localPosition; }

	public void MoveRelative(Vector3 relative)
	{
		if (mStart == null) mStart = transform.localPosition;
		transform.localPosition += relative;
	}

	public void ResetPosition()
	{
		if (mStart != null) transform.localPosition = mStart.Value;
	}

	// Keeps the scroll bars in step with the content; there are no scroll bars here.
	public void UpdatePosition() { }
}
