/*
 * Deactivates the objects listed for the current quality level and activates every other listed
 * object. Awake builds seven per-level sets and their union once; CheckFilter reapplies the filter
 * for whatever level is current when it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class InversedQualityGroup : MonoBehaviour
{
	public QualityLOD[] Qualities = new QualityLOD[7];
	private HashSet<GameObject> AllObjects = new HashSet<GameObject>();
	private HashSet<GameObject>[] groups = new HashSet<GameObject>[7];

	private void Awake()
	{
		for (int i = 0; i < 7; i++)
		{
			groups[i] = new HashSet<GameObject>();
			foreach (GameObject go in Qualities[i].objects)
			{
				AllObjects.Add(go);
				groups[i].Add(go);
			}
		}
		CheckFilter();
	}

	public void CheckFilter()
	{
		// Must lie in 0..6, or the lookup below throws.
		int q = QualityLevel.GetLevel();

		HashSet<GameObject> set = groups[q];

		foreach (GameObject go in AllObjects)
		{
			bool b = !set.Contains(go);
			if (b != go.activeSelf)
				go.SetActive(b);
		}
	}
}
