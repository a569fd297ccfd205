// Stand-in for UnityEngine.Renderer, TrailRenderer, Material, Texture and Texture2D (Unity is a host and is not rebuilt):
// nothing is drawn; materials keep their settings and a Texture2D keeps its pixels and the bytes it was loaded from.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		// As in Unity, asking for the material of a renderer that has none gives it one.
		public Material material
		{
			get { if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
	}

	public class TrailRenderer : Renderer { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		Color[] px;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// The encoded image last given to LoadImage, kept as it came (it is not decoded).
		public byte[] bytes { get; private set; }

		Color[] Pixels { get { int n = width * height; if (px == null || px.Length != n) px = new Color[n]; return px; } }
		public Color GetPixel(int x, int y)
		{
			if (width <= 0 || height <= 0) return default(Color);
			return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}
		public void Apply() { }

		// Keeps the bytes and takes the size from a PNG or JPEG header; false (and an unchanged size) for anything else.
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
				{
					int m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = data[i + 5] << 8 | data[i + 6];
						w = data[i + 7] << 8 | data[i + 8];
						break;
					}
				}
			}
			if (w <= 0 || h <= 0) return false;
			bytes = data;
			width = w;
			height = h;
			px = null;
			return true;
		}
	}
}
