using UnityEngine;
using UnityEngine.UI;

/** This is a UGUI version of WindowBackgroundCloser.  To see the original version, see
 * WindowBackgroundCloser.cs.
 */
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class WindowBackgroundCloserUGUI : WindowBackgroundCloserGeneral
{
    Button button = null;
	Image uiWidgetImage = null;


    /// <summary>
    /// Adds a Button when missing and, with closeOnClick, wires its click to Close.
    /// </summary>
    protected internal override void GetNeededComponents()
    {
		base.GetNeededComponents();

        button = gameObject.GetComponent<Button>();
        if (button == null)
        {
            button = gameObject.AddComponent<Button>();
        }            

        if (closeOnClick)
        {
            // Clearing first means repeated calls leave one Close listener instead of stacking
            // them.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Close);
        }
    }

    protected override void OnResize()
    {
        base.OnResize();

        if (GetWidget() != null)
        {
            // Always make the size a lot bigger than the root panel so that we fill the screen, no matter where we are;
            GetWidget().rectTransform.sizeDelta = new Vector2(GuiBase.GetUIRootWidth() * 3, GuiBase.GetUIRootHeight() * 3);
        }            
    }

    protected internal override void DestroyColliderClones()
    {
        base.DestroyColliderClones();

        // DestroyImmediate is needed here: with Destroy the count would not drop until frame end
        // and the loop would never finish. Stops once one Button remains.
        Button ownButton = gameObject.GetComponent<Button>();
        while (gameObject.GetComponentsInChildren<Button>().Length > 1)
        {
            foreach (Button childButton in gameObject.GetComponentsInChildren<Button>())
            {
                if (childButton != ownButton)
                {
                    DestroyImmediate(childButton);
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Caches the Image on first call; originalAlpha is recorded only then, so later colour changes
	/// don't overwrite it.
	/// </summary>
	Image GetWidget()
	{
		if (uiWidgetImage == null)
		{
			uiWidgetImage = GetComponent<Image>();
			originalAlpha = uiWidgetImage.color.a;
		}

		if(uiWidgetImage == null)
		{
			Debug.LogError("uiWidget is null!", gameObject);
		}

		return uiWidgetImage;
	}


	protected internal override void Disable()
	{
		// Make window transparent because otherwise it may interfere with other windows due to bigger than normal size
		GetWidget().color = UIUtils.SetColorAlpha(GetWidget().color, 0);

		base.Disable();
	}

    protected internal override Color GetWidgetColor()
    {
		return GetWidget().color;
	}

    /// <summary>
    /// Only the colour is copied from the sample closer.
    /// </summary>
    protected internal override void SetSample(WindowBackgroundCloserGeneral windowBackgroundCloser)
    {
		GetWidget().color = windowBackgroundCloser.GetWidgetColor();
	}

    protected internal override GameObject GetWidgetObject()
    {
		return GetWidget() != null ? GetWidget().gameObject : null;
	}
}
