// Stand-in for UnityEngine.Texture, Texture2D and Material (not Unity's code): a texture holds its size, pixels and the
// image bytes it was loaded from; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		byte[] image;
		static Texture2D black;

		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { m_Width = w; m_Height = h; pixels = new Color[w * h]; image = null; }

		public static Texture2D blackTexture { get { return black ?? (black = Filled(Color.black)); } }
		static Texture2D Filled(Color c) { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = c; return t; }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) { Debug.LogError("SetPixels called with invalid number of pixels in the array"); return; }
			colors.CopyTo(pixels, 0);
			image = null;
		}
		/// <summary>
		/// Apply does nothing in this stub, where Unity uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Takes the size from a PNG or JPEG header; anything else becomes Unity's 8x8 "unknown image" texture.
		internal bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') { w = BE(data, 16, 4); h = BE(data, 20, 4); }
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BE(data, i + 2, 2))
					if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xCF && data[i + 1] != 0xC4 && data[i + 1] != 0xC8 && data[i + 1] != 0xCC) { h = BE(data, i + 5, 2); w = BE(data, i + 7, 2); break; }
			bool ok = w > 0 && h > 0;
			Resize(ok ? w : 8, ok ? h : 8);
			// The image is not decoded here, so every pixel keeps the default Color after a load,
			// unlike Unity, which fills the texture with the decoded pixels.
			if (ok) image = (byte[])data.Clone();
			return ok;
		}
		static int BE(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }

		public byte[] EncodeToPNG()
		{
			// A texture loaded from bytes gives back those bytes unchanged, even when they are a
			// JPEG, where Unity encodes the texture's pixels anew as PNG.
			if (image != null) return (byte[])image.Clone();
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++) { Color32 c = pixels[y * m_Width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", new[] { (byte)(m_Width >> 24), (byte)(m_Width >> 16), (byte)(m_Width >> 8), (byte)m_Width, (byte)(m_Height >> 24), (byte)(m_Height >> 16), (byte)(m_Height >> 8), (byte)m_Height, (byte)8, (byte)6, (byte)0, (byte)0, (byte)0 });
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			List<byte> body = new List<byte>(System.Text.Encoding.ASCII.GetBytes(type));
			body.AddRange(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			crc = ~crc;
			s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
			s.Write(body.ToArray(), 0, body.Count);
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public int renderQueue { get; set; } = 3000;
	}
}
