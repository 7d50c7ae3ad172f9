// Stand-in for the Unity engine (no rendering/sound/physics): Texture2D.LoadImage (takes a PNG's size from its header) and TextureFormat.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }

	public sealed partial class Texture2D
	{
		// Reads width and height from the PNG signature + IHDR chunk; other data leaves the texture as it was.
		public bool LoadImage(byte[] data)
		{
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return false;
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}
}
