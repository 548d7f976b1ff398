using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects an InversedQualityGroup hides at one quality level.
/// </summary>
[System.Serializable]
public class QualityLOD
{
	public List<GameObject> objects = new List<GameObject>();
}
