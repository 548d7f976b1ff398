using UnityEngine;

/// <summary>
/// Marks a map background renderer, so the map's bounds and sorting leave it out.
/// </summary>
public class Background : MonoBehaviour
{
}
