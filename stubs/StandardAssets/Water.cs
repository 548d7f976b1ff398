// Stands in for Unity Standard Assets' water scripts PlanarReflection and WaterBase: called as a
// water tile is about to be drawn; with nothing rendered there is no reflection or shader to update.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}

public class WaterBase : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}
