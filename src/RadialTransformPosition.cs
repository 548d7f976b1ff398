using UnityEngine;

/// <summary>
/// Places objects along an arc around this object's centre: perc 0 at startAngle, 1 at endAngle
/// (degrees, 0 pointing right, counter-clockwise). Used for the stars of a round score bar.
/// </summary>
public class RadialTransformPosition : MonoBehaviour
{
	public float radius = 100;
	public float startAngle = 180;
	public float endAngle = 0;

	public void SetRadialPosition(Transform t, float perc)
	{
		float angle = Mathf.Lerp(startAngle, endAngle, perc) * Mathf.Deg2Rad;
		Vector3 centre = transform.localPosition;
		t.localPosition = new Vector3(centre.x + Mathf.Cos(angle) * radius, centre.y + Mathf.Sin(angle) * radius, t.localPosition.z);
	}
}
