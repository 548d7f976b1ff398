// Stands in for UnityEngine.Material: a shader with named properties (colours, textures and their
// offsets) and a render queue.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }
		// Geometry queue, the default of a shader that names none.
		public int renderQueue { get; set; } = 2000;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// A colour never set reads white, the default of the shaders' _Color.
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 o; return offsets.TryGetValue(name, out o) ? o : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}
}
