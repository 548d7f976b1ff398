using UnityEngine;

/// <summary>
/// Base of the scene scripts that drive a whole scene (logo, comix).
/// </summary>
public class Script : MonoBehaviour
{
}
