/*
 * Scrolls the main texture of this object's material each frame by adding offsetAnimation times
 * frame time to a running offset. When RandomAnimation is set, that speed is also varied slowly
 * over time.
 */
using UnityEngine;

public class TextureOffsetAnimation : MonoBehaviour
{
	public Vector2 offsetAnimation = new Vector2( 0, 0 );
	public bool RandomAnimation = false;
	Vector2 offset = new Vector2( 0, 0 );

	private Renderer thisRenderer;
	private Material renderer;

	void Awake()
	{
		thisRenderer = GetComponent<Renderer>();
		renderer = thisRenderer.material;
	}

	void Update()
	{
		Vector2 offsetAnimationCur = offsetAnimation;

		if (RandomAnimation)
		{
			// At about 6.28 s of real time, the argument is π/2, so x keeps its full speed and y's
			// speed drops to about 0.
			offsetAnimationCur.x *= Mathf.Sin( Time.realtimeSinceStartup / 4 );
			offsetAnimationCur.y *= Mathf.Cos( Time.realtimeSinceStartup / 4 );
		}

		if (renderer == null && thisRenderer != null)
		{
			renderer = thisRenderer.material;
		}

		if (renderer != null)
		{
			offset += offsetAnimationCur * Time.deltaTime;
			renderer.SetTextureOffset( "_MainTex", offset );
		}
	}
}
