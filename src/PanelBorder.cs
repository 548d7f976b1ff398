/*
 * Marks a panel border as Default or Big for PanelDecoration's offsets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PanelBorder : MonoBehaviour
{
    public Type PanelType;

    public enum Type
    {
        Default,
        Big,
    }

    private UIWidget uiWidget = null;
}
