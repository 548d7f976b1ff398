using UnityEngine;

/// <summary>
/// Puts this object's renderer on a sorting layer, so text meshes draw in the layer of the sprites
/// around them. Setting sortingLayerName applies it at once.
/// </summary>
public class RendererSortLayerScript : MonoBehaviour
{
	[SerializeField]
	private string layerName = "Default";
	public int sortingOrder;

	public string sortingLayerName
	{
		get { return layerName; }
		set
		{
			layerName = value;
			Apply();
		}
	}

	void Awake()
	{
		Apply();
	}

	private void Apply()
	{
		Renderer rendererToSort = GetComponent<Renderer>();
		if (rendererToSort != null)
		{
			rendererToSort.sortingLayerName = layerName;
			rendererToSort.sortingOrder = sortingOrder;
		}
	}
}
