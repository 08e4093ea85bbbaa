// Stand-in for UnityEngine (not the real engine; nothing is drawn): textures keep sizes and, for PNG images, their bytes.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		DXT1 = 10,
		DXT5 = 12,
		PVRTC_RGB4 = 31,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public int GetNativeTextureID() { return 0; }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public class Texture2D : Texture
	{
		internal byte[] png;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		// An image file: PNG sizes come from its header; other data gives the engine's 8x8 error image.
		internal Texture2D(string name, byte[] data)
		{
			this.name = name;
			bool isPng = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
			png = isPng ? data : null;
			width = isPng ? BigEndian(data, 16) : 8;
			height = isPng ? BigEndian(data, 20) : 8;
		}

		static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp) { }

		public void MarkRestoreExpected() { }
	}
}
