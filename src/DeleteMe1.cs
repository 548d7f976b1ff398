/*
 * Logs a removal warning, then destroys itself immediately on Awake, in edit mode as well as play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeleteMe1 : MonoBehaviour
{
	private void Awake()
	{
		Debug.LogWarning("Remove this component (old FlashMouse)", gameObject);
		DestroyImmediate(this);
	}

	public string GetIntegrityCheckError()
	{
		DestroyImmediate(this, true);
		NGUITools.SetDirty(this);
		return null;
	}
}
