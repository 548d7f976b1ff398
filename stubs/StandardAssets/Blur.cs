// Stands in for Unity Standard Assets' Blur image effect: keeps its shader and size (nothing is
// rendered).
using UnityEngine;

public class Blur : MonoBehaviour
{
	public Shader blurShader;
	public float blurSize;
}
