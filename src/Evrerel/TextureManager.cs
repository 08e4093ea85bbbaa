/*
 * Caches textures loaded through a QLoader for the whole program, keyed by name and desired size,
 * through one lazily created instance. GetTexture registers an empty entry, starts a load and
 * returns null until OnTextureLoaded fills the entry and invokes any callback. Callers then keep
 * entries alive with AddRef and RemoveRef, and the last release frees native memory and destroys
 * the texture. TextureManagerDispatcher turns string messages into calls on QLoader's static
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
    public class TextureManager
	{
		private TextureManager()
		{
			_loader = new QLoader();
			loadedTextures = new Dictionary<TextureLoadItem, TextureWithInfo>();
			textureCallbacks = new Dictionary<TextureLoadItem, Action<Texture>>();
		}

		public static TextureManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new TextureManager();
				return _instance;
			}
		}
		
		public void OnTextureLoaded(TextureLoadItem item, Texture2D t)
		{
			if (loadedTextures.ContainsKey(item))
			{
				// TextureWithInfo is a struct, so the entry is copied, changed and written back;
				// changing only the copy would leave the dictionary as it was.
				var tt = loadedTextures[item];
				tt.t = t;
                loadedTextures[item] = tt;


				Action<Texture> callback;
				textureCallbacks.TryGetValue(item, out callback);

				if (callback != null)
					callback(t);
			}
			else if (t != null)
			{
				// The entry was released before its load finished, so nothing owns this texture
				// and it is freed and destroyed at once.
				_loader.FreeTextureMemory(t.GetNativeTextureID());
				GameObject.DestroyImmediate(t);
			}
		}
		
		/// <summary>
		/// Only the first request for a key starts a load and stores its callback. Later calls
		/// return the cached texture, which is still null while the load is pending, and their
		/// callbacks are not stored.
		/// </summary>
		public Texture GetTexture(string name, int desiredSize, Action<Texture> callback = null)
		{
			var tli = new TextureLoadItem(name, desiredSize);
			if(loadedTextures.ContainsKey(tli))
			{
				return loadedTextures[tli].t;
			}
			
			TextureWithInfo tt = new TextureWithInfo();
			// The entry starts with no texture and with links at 0, which AddRef counts up from.
			loadedTextures.Add(tli,tt);

			if (callback != null)
				textureCallbacks.Add(tli, callback);

            _loader.Load(tli, OnTextureLoaded);
			return null;
		}
		
		public Texture GetTextureSimple(string name, int desiredSize)
		{
			var tli = new TextureLoadItem(name, desiredSize);
			if(loadedTextures.ContainsKey(tli))
			{
				return loadedTextures[tli].t;
			}
			
			return null;
		}

		public Texture LoadTextureSynch(string name, int desiredSize, bool mipmap)
		{
			var textureLoadItem = new TextureLoadItem(name, desiredSize);
			return _loader.LoadTextureSynch(textureLoadItem, mipmap);
		}

		public Texture LoadTextureSynch(string name)
		{
			var textureLoadItem = new TextureLoadItem(name);
			return _loader.LoadTextureSynch(textureLoadItem, false);
		}
		
		public void AddRef(string name, int desiredSize)
		{
			var tli = new TextureLoadItem(name, desiredSize);
			
			if(loadedTextures.ContainsKey(tli))
			{
				var t = loadedTextures[tli];
				t.links++;
				loadedTextures[tli] = t;
			}
		}
		
		public void RemoveRef(string name, int desiredSize)
		{
			var tli = new TextureLoadItem(name, desiredSize);
			
			if(loadedTextures.ContainsKey(tli))
			{
				var t = loadedTextures[tli];
				t.links--;
				loadedTextures[tli] = t;
				
				// A count of zero or below frees native memory, destroys the texture and drops
				// both the entry and its callback, so a later GetTexture loads it again.
				if(loadedTextures[tli].links <= 0)
				{
					if(loadedTextures[tli].t != null)
                    {
                        _loader.FreeTextureMemory(loadedTextures[tli].t.GetNativeTextureID());
                        GameObject.Destroy(loadedTextures[tli].t);
                    }
                    var tt = loadedTextures[tli];
                    tt.t = null;
                    loadedTextures.Remove(tli);
					textureCallbacks.Remove(tli);
				}
			}
		}
		
		public void FreeTextureMemory(Texture tex)
		{
			if(tex != null)
			{
				tex.GetNativeTexturePtr(); 
				_loader.FreeTextureMemory(tex.GetNativeTextureID());
				GameObject.Destroy(tex);	
			}
		}

        public bool FileExists(string str)
	    {
            return _loader.FileExists(str);
	    }

		
		public Dictionary<TextureLoadItem, TextureWithInfo> loadedTextures;
		private Dictionary<TextureLoadItem, Action<Texture>> textureCallbacks;
        private QLoader _loader;
        private static TextureManager _instance;
		
		public struct TextureWithInfo
		{
			public Texture t;
			public int links;

			public void AddRef()
			{
				links++;
			}

			public void RemoveRef()
			{
				links--;
			}

			public void SetTexture(Texture texture)
			{
				t = texture;
			}

		}
	}	


    public class TextureManagerDispatcher : MonoBehaviour
    {
		public void LoadedTextureCallback(string msg)
		{
            // Split with no arguments breaks on whitespace; a nonzero first token is passed on as
            // true.
            string[] args = msg.Split();
            int sync = Convert.ToInt16(args[0]);
            QLoader.OnTextureLoadedStatic(sync != 0);
		}

        public void ReadTextureDataCallback(string msg)
        {
            string[] args = msg.Split();
            int width = Convert.ToInt32(args[0]);
            int height = Convert.ToInt32(args[1]);
            int alpha = Convert.ToInt32(args[2]);
            int status = Convert.ToInt32(args[3]);

            // Width, height and alpha are forwarded only when the fourth token is 0.
            if (status == 0)
                QLoader.OnDataLoadedStatic(width, height, alpha);
        }
    }
}
