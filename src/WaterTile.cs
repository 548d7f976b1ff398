/*
 * Works in edit mode too. It takes PlanarReflection and WaterBase from its parent, or from itself
 * when it has no parent. Each time a camera is about to draw the tile, it passes the tile and that
 * camera to both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;
	public void Start ()
	{
		AcquireComponents ();
	}
	
	
	void AcquireComponents ()
	{
		// References already assigned in the Inspector are kept; only empty ones are looked up.
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection> ();
			} else {
				reflection = transform.GetComponent<PlanarReflection> ();
			}
		}
		
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase> ();
			} else {
				waterBase = transform.GetComponent<WaterBase> ();
			}
		}
	}
	
	
	/// <summary>
	/// Unity calls this once per camera that renders the object, so Camera.current is that camera.
	/// </summary>
	public void OnWillRenderObject ()
	{
		if (reflection) {
			reflection.WaterTileBeingRendered (transform, Camera.current);
		}
		if (waterBase) {
			waterBase.WaterTileBeingRendered (transform, Camera.current);
		}
	}
}
