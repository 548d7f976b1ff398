/// <summary>
/// Map display mode: _2D, _3D or _3DMap.
/// </summary>
public enum MapVolume
{
	_2D,
	_3D,
	_3DMap
}
