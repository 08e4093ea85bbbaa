/*
 * Forwards each IQLoaderImpl call to a Java-side texture loader object through Unity's Android
 * bridge and returns that object's result unchanged. The constructor first creates a GameObject
 * carrying a TextureManagerDispatcher, then fetches the Java instance that every later call goes
 * through. Callback registration sends the Java object that GameObject's name plus a method name.
 * An asynchronous load is two calls: LoadTextureData for the file data, then LoadTexture with a
 * created texture once data arrives.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.SocialPlatforms;

namespace Evrerel.Android
{
	public class QLoaderImpl : IQLoaderImpl
	{
		public GameObject go;

		private AndroidJavaObject ETCTexturePlugin;
		/// <summary>
		/// This one field both names the created GameObject and is sent with each callback
		/// registration, so changing it changes both together.
		/// </summary>
		private string gameObjectName = "QLoaderGameObject";					
		private string datacallbackName = String.Empty;
		private string loadcallbackName = String.Empty;


		public QLoaderImpl ()
		{
			if( go == null ) {
				go = new GameObject();
				go.name = gameObjectName;
				go.AddComponent<TextureManagerDispatcher>();
				// Keeps the callback target alive across scene loads.
				GameObject.DontDestroyOnLoad(go);
			}

			// The using block disposes only the class wrapper; the object returned by the static
			// "instance" call is kept for all later calls.
			using (AndroidJavaClass ETCPlugin = new AndroidJavaClass("com.renranix.solarwalk.TextureLoader"))
			{
				ETCTexturePlugin = ETCPlugin.CallStatic<AndroidJavaObject> ("instance");
			}
		}

		public bool FileExists (string textureName)
		{			
			bool loadSucceced = ETCTexturePlugin.Call<bool>("FileExists", textureName);
			return loadSucceced;
		}
		
		public bool LoadTextureData (TextureLoadItem item)
		{
			// The third argument is false here and true in LoadTextureDataSynch, which reads the
			// size back straight after the call.
			bool loadSucceced = ETCTexturePlugin.Call<bool>("LoadTextureData", item.filePath, item.desiredSize, false);
			
			return loadSucceced;
		}
		
		public bool LoadTextureDataSynch (TextureLoadItem item, out int width, out int height, out int alpha)
		{
			width = 0;
			height = 0;
			alpha = 0;
			bool loadSucceced = ETCTexturePlugin.Call<bool>("LoadTextureData", item.filePath, item.desiredSize, true);
			
			if( loadSucceced )
			{
				// Only one size is read and reused for height, so a result of 1024 gives a 1024 by
				// 1024 texture.
				width = ETCTexturePlugin.Call<int>("GetPictureSize", true); // Asking width (=height) of sync texture
				height = width;
				alpha = ETCTexturePlugin.Call<int>("GetAlpha", true);  // Getting information about alpha chanel
			}		      

			return loadSucceced;
		}
				
		public bool LoadTexture (Texture2D texture, bool mipmap, bool sync)
		{	
			bool loadSucceced = ETCTexturePlugin.Call<bool>("LoadTexture", texture.GetNativeTextureID(), mipmap, sync);
			
			return loadSucceced;
		}
				
		public bool FreeTexture (int textureID)
		{
			bool freeSucceced = ETCTexturePlugin.Call<bool>("Free", textureID);
			
			return freeSucceced;
		}

		public bool Reset()
		{
			bool freeSucceced = ETCTexturePlugin.Call<bool>("Reset");
			
			return freeSucceced;
		}
		
		/// <summary>
		/// The GCHandle is not used here; only the GameObject name and function name reach the Java
		/// object.
		/// </summary>
		public void RegisterOnDataLoadedCallback (GCHandle handle, string functionName)
		{																	
			ETCTexturePlugin.Call("SetDataLoadedCallback", gameObjectName, functionName);
		}
		
		public void RegisterOnTextureLoadedCallback (GCHandle handle, string delegateFunction)
		{						
			ETCTexturePlugin.Call("SetTextureLoadedCallback", gameObjectName, delegateFunction);									
		}		
	}	
}
