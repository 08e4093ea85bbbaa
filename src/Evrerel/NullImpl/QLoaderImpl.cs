/*
 * Implements IQLoaderImpl without native code: queries report success, and the loading methods
 * call QLoader's static callbacks directly, so a request finishes inside the call that started it.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Evrerel.NullImpl
{
	public class QLoaderImpl : IQLoaderImpl
	{
		public QLoaderImpl ()
		{
		}

		public bool FileExists (string textureName)
		{
			return true;
		}

		public bool LoadTextureData (TextureLoadItem item)
		{
			// QLoader receives the data callback with zero size before this returns true.
			QLoader.OnDataLoadedStatic (0, 0, 0);
			return true;
		}

		public bool LoadTextureDataSynch (TextureLoadItem item, out int width, out int height, out int alpha)
		{
			// Synchronous loads report a 1 by 1 texture with alpha.
			width = 1;
			height = 1;
			alpha = 1;
			return true;
		}

		public bool LoadTexture (Texture2D texture, bool mipmap, bool sync)
		{
			// The sync flag is passed through; QLoader only completes a queued request when it is
			// false.
			QLoader.OnTextureLoadedStatic (sync);
			return true;
		}

		public bool FreeTexture (int textureID)
		{
			return true;
		}

		public bool Reset ()
		{
			return true;
		}

		public void RegisterOnDataLoadedCallback (GCHandle handle, string functionName)
		{
		}


		public void RegisterOnTextureLoadedCallback (GCHandle handle, string delegateFunction)
		{
		}
	}	
}
