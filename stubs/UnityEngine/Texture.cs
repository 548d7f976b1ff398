// Stands in for UnityEngine.Texture / Texture2D and their enums. A texture keeps its size; LoadImage
// reads the size from PNG or JPEG data (pixels are not decoded: nothing is drawn).
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		internal int w, h;

		public int width => w;
		public int height => h;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			w = width;
			h = height;
			format = textureFormat;
		}

		// Replaces the size with the image's; false (size kept) when the data is no PNG or JPEG.
		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (!ImageSize(data, out iw, out ih)) return false;
			w = iw;
			h = ih;
			return true;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null) return false;
			// PNG: signature, then the IHDR chunk holding big-endian width and height.
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return width > 0 && height > 0;
			}
			// JPEG: walk the segments up to a start-of-frame marker (C0..CF but C4, C8, CC).
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			int i = 2;
			while (i + 9 < d.Length && d[i] == 0xFF)
			{
				byte m = d[i + 1];
				int len = (d[i + 2] << 8) | d[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					height = (d[i + 5] << 8) | d[i + 6];
					width = (d[i + 7] << 8) | d[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + len;
			}
			return false;
		}
	}
}
