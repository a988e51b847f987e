// Stand-in for Unity's textures and image blits (Texture, Texture2D, RenderTexture, FilterMode, Graphics); keeps pixels and sizes, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum RenderTextureFormat { Default }
	public enum RenderTextureReadWrite { Default }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		// Pixels set so far, by y * width + x; unset pixels read as Color(0,0,0,0). Sparse, as big textures are made.
		readonly Dictionary<int, Color> pixels = new Dictionary<int, Color>();

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public void SetPixel(int x, int y, Color color) { if (Inside(x, y)) pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { Color c; return Inside(x, y) && pixels.TryGetValue(y * width + x, out c) ? c : default(Color); }
		public void Apply() { }
		// Nothing is rendered, so the pixels read from the active render target are empty.
		public void ReadPixels(Rect source, int destX, int destY) {
			List<int> gone = new List<int>();
			foreach (int k in pixels.Keys) {
				int x = k % width - destX, y = k / width - destY;
				if (x >= 0 && y >= 0 && x < source.width && y < source.height) gone.Add(k);
			}
			foreach (int k in gone) pixels.Remove(k);
		}
		bool Inside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public RenderTextureReadWrite readWrite;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) {
			this.width = width; this.height = height; this.depth = depth; this.format = format; this.readWrite = readWrite;
		}
	}

	public sealed class Graphics
	{
		// Stand-in extension: how many blits were made, for tests.
		public static int blitCount;
		public static void Blit(Texture source, RenderTexture dest) { blitCount++; }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { blitCount++; }
	}
}
