/*
 * Declares an edit-mode component with no fields or methods.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour
{
}
