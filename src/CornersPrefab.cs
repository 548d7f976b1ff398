using UnityEngine;

/// <summary>
/// Prefab of the board's corner pieces, one object per corner shape.
/// </summary>
public class CornersPrefab : MonoBehaviour
{
	public GameObject outerCorner;
	public GameObject innerCorner;
}
