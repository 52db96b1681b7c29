// Stand-in for UnityEngine.Texture, Texture2D and Sprite: real pixels in memory (row 0 at the bottom), PNG through StbImageSharp/StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.format = format;
			Resize(width, height);
		}

		/// <summary>Reallocates the pixels; the old contents are not kept.</summary>
		public bool Resize(int width, int height) {
			this.width = width; this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		/// <summary>Out-of-range coordinates wrap around (wrapMode Repeat).</summary>
		public Color GetPixel(int x, int y) {
			if (width == 0 || height == 0) return Color.clear;
			x = ((x % width) + width) % width; y = ((y % height) + height) % height;
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = Store(color);
		}

		public void SetPixels(Color[] colors) {
			if (colors == null || colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(colors[i]);
		}

		/// <summary>Uploads to the GPU in Unity; here the pixels are already where GetPixel reads them.</summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		/// <summary>Decodes PNG/JPG/BMP/TGA bytes, taking the image's size; false (and unchanged) when they are not an image.</summary>
		public bool LoadImage(byte[] data) {
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			format = TextureFormat.RGBA32;
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) {
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = Store(new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]));
				}
			return true;
		}

		public byte[] EncodeToPNG() {
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * 4;
					data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
				}
			using (MemoryStream ms = new MemoryStream()) {
				new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		/// <summary>What the texture's format keeps of a color: 8 bits a channel, no alpha in RGB24.</summary>
		Color Store(Color c) {
			Color q = (Color32)c;
			if (format == TextureFormat.RGB24) q.a = 1;
			return q;
		}
	}

	public sealed class Sprite : Object { }
}
