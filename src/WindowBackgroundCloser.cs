/*
 * Gives the base backdrop an NGUI widget that is stretched beyond the UI root and a BoxCollider
 * that follows it. When closeOnClick is set, clicks on that collider go to Close. GetWidget looks
 * the widget up lazily and records its starting alpha, which the base fade-in tweens back to.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(BoxCollider))]
public class WindowBackgroundCloser : WindowBackgroundCloserGeneral
{
	BoxCollider boxCollider;
	UIWidget uiWidget;
	
	protected internal override void GetNeededComponents()
	{
		base.GetNeededComponents();

		if (closeOnClick)
		{
			// Assigns rather than adds, so this replaces any earlier click handler on the object.
			UIEventListener.Get(gameObject).onClick = Close;
		}


		boxCollider = gameObject.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}	
	}

	void Close(GameObject go)
	{
		Close();
	}

	protected override void OnResize()
	{
		base.OnResize();

		if (GetWidget() != null)
		{
			GetWidget().autoResizeBoxCollider = true;
			// With a 1280-wide root and BackgroundScale 3, this gives a widget 3840 wide.
			GetWidget().width = (int)(GuiBase.GetUIRootWidth() * WindowBackgroundCloserGeneral.BackgroundScale);
			GetWidget().height = (int)(GuiBase.GetUIRootHeight() * WindowBackgroundCloserGeneral.BackgroundScale);
		}

		if (boxCollider != null)
		{
			NGUITools.UpdateWidgetCollider(boxCollider.gameObject);
		}
	}

	protected internal override void DestroyColliderClones()
	{
		base.DestroyColliderClones();

		// Deletes the last collider found, one at a time, until only one is left in this object
		// and its children. DestroyImmediate is used so the count drops on the next check.
		while (gameObject.GetComponentsInChildren<BoxCollider>().Length > 1)
		{
			BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
			DestroyImmediate(colliders[colliders.Length - 1]);
		}
	}

	internal UIWidget GetWidget()
	{
		if (uiWidget == null)
		{
			uiWidget = GetComponent<UIWidget>();
			// Set only on the first lookup, so later alpha changes don't alter the fade-in target.
			originalAlpha = uiWidget.color.a;
		}

		if (uiWidget == null)
		{
			Debug.LogError("uiWidget is null!", gameObject);
		}

		return uiWidget;
	}

	protected internal override void Disable()
	{
		// Clears the widget alpha before the base deactivates the object.
		GetWidget().alpha = 0;
		base.Disable();
	}

	protected internal override Color GetWidgetColor()
	{
		return GetWidget().color;
	}

	protected internal override void SetSample(WindowBackgroundCloserGeneral windowBackgroundCloser)
	{
		GetWidget().color = windowBackgroundCloser.GetWidgetColor();
		GetWidget().autoResizeBoxCollider = true;

		NGUITools.UpdateWidgetCollider(gameObject);
	}

	protected internal override GameObject GetWidgetObject()
	{
		if (GetWidget() != null)
		{
			return GetWidget().gameObject;
		}
		else
		{
			return null;
		}
	}
}
