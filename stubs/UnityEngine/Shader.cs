// Stands in for UnityEngine.Shader: a named shader asset.
namespace UnityEngine
{
	public class Shader : Object
	{
	}
}
