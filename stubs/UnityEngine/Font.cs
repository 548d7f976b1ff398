// Stands in for UnityEngine.Font: a font asset and the material its glyphs are drawn with.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material { get; set; }
	}
}
