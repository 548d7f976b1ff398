// Stand-in for UnityEngine.TextAsset: a text or binary file loaded through Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] content;

		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] content) { this.content = content; }

		public string text
		{
			get
			{
				int skip = content.Length >= 3 && content[0] == 0xEF && content[1] == 0xBB && content[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(content, skip, content.Length - skip);
			}
		}
		/// <summary>
		/// Returns the stored array itself, where Unity returns a new copy.
		/// </summary>
		public byte[] bytes { get { return content; } }
		public override string ToString() { return text; }
	}
}
