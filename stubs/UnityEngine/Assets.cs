// Stand-in for the Unity engine (no rendering/sound/physics): asset objects Sprite, Texture2D, AudioClip, Font, TextAsset.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Sprite() { }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
	}

	// LoadImage lives in the services part of this partial class.
	public sealed partial class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		// Nothing is rendered here, so a screen read leaves the pixels blank (black).
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// A real PNG of the texture's size (8-bit RGB, all pixels black).
		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new MemoryStream();
			WriteInt(header, width); WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			WriteInt(s, data.Length);
			s.Write(t); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { t, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			WriteInt(s, (int)~crc);
		}
	}

	public sealed class AudioClip : Object
	{
		AudioClip() { }
	}

	public sealed class Font : Object
	{
		Font() { }
		// Glyphs need no texture here: nothing is drawn.
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public override string ToString() => Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
	}
}
