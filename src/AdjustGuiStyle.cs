/*
 * Empty component that also runs in edit mode, allowed once per GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class AdjustGuiStyle : MonoBehaviour
{
}
