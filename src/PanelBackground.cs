/*
 * An edit-mode component holding only a private UIWidget field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PanelBackground : MonoBehaviour
{
    private UIWidget uiWidget = null;
}
