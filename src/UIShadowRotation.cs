/*
 * Rotates a label's shadow offset by an angle and scales it by distance, writing the result to
 * effectDistance. The angle comes from the listener's z rotation, from the mouse when
 * distanceUpdate is on, or from the field, and this also works in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIShadowRotation : MonoBehaviour
{
	public Vector2 shadowOffset;
	public float rotationAngle;
	public float distance = 1;
	public bool distanceUpdate;
	public UILabel label;
	public Transform transformListener;
	
	static private Vector2 Rotate (Vector2 v, float degrees)
	{
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
		float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
		
		float tx = v.x;
		float ty = v.y;
		
		// Standard 2D rotation: (1, 0) rotated by 90 degrees gives (0, 1).
		v.x = (cos * tx) - (sin * ty);
		v.y = (sin * tx) + (cos * ty);
		
		return v;
	}
	
	void Awake ()
	{
		UpdateDistance ();
		UpdateRotate (true);
	}
	
	void Update ()
	{
		UpdateDistance ();
		UpdateRotate ();
	}
	
	void UpdateDistance ()
	{
		if (distanceUpdate)
		{
			Vector3 p = Input.mousePosition;
			p.x -= Screen.width / 2f;
			p.y -= Screen.height / 2f;
			p.x = p.x / Screen.width;
			p.y = p.y / Screen.height;
			float d = Vector2.Distance (p, Vector2.zero);
			// Vector2.Angle is unsigned, so the angle is measured from the diagonal and stays
			// within 0 to 180. The mouse at screen centre gives distance 0; at a corner, d is
			// about 0.707, so distance is about 1.41.
			float a = Vector2.Angle (p, Vector2.one);
			rotationAngle = a;
			distance = d * 2;
		}
	}
	
	void UpdateRotate (bool forced = false)
	{
		if (transformListener != null)
		{
			rotationAngle = transformListener.localEulerAngles.z;
			rotationAngle = rotationAngle % 360;
		}
		else
		{
			rotationAngle = rotationAngle % 360;
		}
		
		// Without a listener or mouse tracking, the shadow is rotated only once, in Awake, where
		// forced is true.
		if (transformListener != null || distanceUpdate || forced)
		{
			RotateShadow (rotationAngle);
		}
	}
	
	void RotateShadow (float angle)
	{
		Vector2 v = Rotate (shadowOffset, angle);
		label.effectDistance = v * distance;
	}
}
