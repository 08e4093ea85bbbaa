using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Evrerel;

namespace Evrerel
{
	public class TextureLoadItem : IEquatable<TextureLoadItem>
	{
		public string filePath;
		public int desiredSize;
		
		TextureLoadItem()
		{
		}
		
		public TextureLoadItem(string filePath)
		{
			this.filePath = filePath;
			desiredSize = 4096;
		}
		
		public TextureLoadItem(string filePath, int desiredSize) 
		{
			this.filePath = filePath;	
			this.desiredSize = desiredSize;
		}
		
		public override bool Equals(System.Object obj)
		{
			if( obj is TextureLoadItem)
				return Equals(obj as TextureLoadItem);
			else
				return false;
		}
		
		public override int GetHashCode()
		{
			int hash = 1;
			int multiplier = 31;
			
			hash = multiplier * hash + this.filePath.GetHashCode();
			hash = multiplier * hash + desiredSize;
						
			return hash;
		}
		
		public bool Equals(TextureLoadItem other)
		{
			if( other == null )
				return false;
			
	        // Optimization for a common success case.
	        if (object.ReferenceEquals(this, other))
	            return true;
			
			if( !filePath.Equals(other.filePath) )
				return false;
						
			if( desiredSize != other.desiredSize )
				return false;
											
			return true;
		}
		
		public override string ToString()
		{
			return filePath + " " + desiredSize.ToString();
		}
	}
		
	public class QLoader
	{
		static public QLoader Instance = null;
		public delegate void OnTextureLoadedDelegate(TextureLoadItem item, Texture2D t);
		public OnTextureLoadedDelegate OnTextureLoaded;
		private IQLoaderImpl _impl;
		private TextureLoadItem _currentLoadItem;
		private Texture2D _texture;
		private Dictionary<TextureLoadItem, OnTextureLoadedDelegate> _requests = new Dictionary<TextureLoadItem, OnTextureLoadedDelegate>();

		private List<TextureLoadItem> _queue = new List<TextureLoadItem>();
		private static GCHandle pinned;
						
		public QLoader() 
		{
#if UNITY_EDITOR
			_impl = new Evrerel.NullImpl.QLoaderImpl();
#elif UNITY_ANDROID
			_impl = new Evrerel.Android.QLoaderImpl();
#endif
						
			Instance = this;
						
			pinned = GCHandle.Alloc (this, GCHandleType.Normal);

			if( Application.platform == RuntimePlatform.IPhonePlayer )
				_impl.RegisterOnDataLoadedCallback(pinned, "Evrerel.QLoader:OnDataLoadedStatic");
			else if( Application.platform != RuntimePlatform.Android )
				_impl.RegisterOnDataLoadedCallback(pinned, "Evrerel.QLoader:OnDataLoadedPrivate");
			else
				_impl.RegisterOnDataLoadedCallback(pinned, "ReadTextureDataCallback");
			
			if( Application.platform == RuntimePlatform.IPhonePlayer )
				_impl.RegisterOnTextureLoadedCallback(pinned, "Evrerel.QLoader:OnTextureLoadedStatic");
			else if( Application.platform != RuntimePlatform.Android )
				_impl.RegisterOnTextureLoadedCallback(pinned, "Evrerel.QLoader:OnTextureLoadedPrivate");
			else
				_impl.RegisterOnTextureLoadedCallback(pinned, "LoadedTextureCallback");
		}
		
		public bool Load(TextureLoadItem item, OnTextureLoadedDelegate handler)
		{			
			if( _requests.ContainsKey(item) )
				return true;
						
			_queue.Add(item);
			_requests.Add(item, handler);
			
			if( _queue.Count == 1 )
				StartLoadingFirstItem();
			
			return true;
		}
		
		public void Unload(TextureLoadItem item)
		{			
			_queue.Remove(item);
			_requests.Remove(item);
		}
		
		public bool FreeTextureMemory( int textureID )
		{
			if( Application.platform != RuntimePlatform.Android )
			{			
				bool result = _impl.FreeTexture( textureID );
				
				return result;
			}
						
			return true;
		}
		
		public static void OnDataLoadedStatic(int width, int height, int alpha)
		{
			QLoader.Instance.OnDataLoadedPrivate(width, height, alpha);
		}
		
		// This callback will be called when the texture is loaded and assigned to texture object
		public static void OnTextureLoadedStatic(bool sync)
		{
			QLoader.Instance.OnTextureLoadedPrivate(sync);
		}	
		
		private void OnTextureLoadedPrivate(bool sync)
		{
			if( sync == false )
			{			
				// An item unloaded while its texture was being made has no handler left.
				if( _requests.ContainsKey(_currentLoadItem) )
					_requests[_currentLoadItem]( _currentLoadItem, this._texture);
				_queue.Remove(_currentLoadItem);
				_requests.Remove(_currentLoadItem);
				_currentLoadItem = null;
				
				if( _queue.Count > 0 )
					StartLoadingFirstItem();
			}
		}
		
		private void OnDataLoadedPrivate(int width, int height, int alpha)
		{	
			if( _currentLoadItem == null )
			{
				Debug.Log("GREAT PROBLEM!!! How can it be?");
			}
			
			if( _currentLoadItem != null && _requests.ContainsKey(_currentLoadItem) )
			{					
				bool mipmap = true;
				switch(Application.platform)
				{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:				
					_texture = new Texture2D( width, height, alpha==0? TextureFormat.DXT1 : TextureFormat.DXT5, mipmap );
					break;
				case RuntimePlatform.IPhonePlayer:	
					_texture = new Texture2D( width, height, alpha==0? TextureFormat.PVRTC_RGB4 : TextureFormat.PVRTC_RGBA4, mipmap );
					break;
				case RuntimePlatform.Android:
					_texture = new Texture2D( width, height, TextureFormat.ETC_RGB4, mipmap );
					break;
				default:
					_texture = new Texture2D( width, height, alpha==0? TextureFormat.RGB24 : TextureFormat.RGBA32, mipmap );					
					break;
				}			
				
				_texture.filterMode = FilterMode.Bilinear;
				_texture.GetNativeTexturePtr(); // Unity hack! Had to call it, otherwise LoadTexture returned false
				
				_impl.LoadTexture(_texture, mipmap, false);
				
				if( Application.platform == RuntimePlatform.IPhonePlayer )
					OnTextureLoadedPrivate(false);
			}
			else // Curious issue when you press "Back" button sometimes on Play Market APK version, very rarely, need further tests
			{
				_impl.Reset();				
				_currentLoadItem = null;
				
				if( _queue.Count > 0 )
					StartLoadingFirstItem();
			}
		}
						
		private void StartLoadingFirstItem()
		{
			_currentLoadItem = _queue[0];
			_impl.LoadTextureData (_currentLoadItem);		
		}
		
		public bool FileExists(string str)
		{
			return _impl.FileExists( str );
		}
		
		public Texture LoadTextureSynch(TextureLoadItem item, bool mipmap)
		{
			int width; int height; int alpha;
			_impl.LoadTextureDataSynch(item, out width, out height, out alpha);
			
			TextureFormat textureFormat;

			switch(Application.platform)
			{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:				
				textureFormat = alpha == 0 ? TextureFormat.DXT1 : TextureFormat.DXT5;					
				break;
			case RuntimePlatform.IPhonePlayer:										
				textureFormat = alpha == 0? TextureFormat.PVRTC_RGB4 : TextureFormat.PVRTC_RGBA4;
				break;
			case RuntimePlatform.Android:
				textureFormat = TextureFormat.ETC_RGB4;
				break;
			default:
				textureFormat = alpha == 0 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
				break;
			}	
			
			Texture2D t = new Texture2D(width, height, textureFormat, mipmap);	
			t.filterMode = FilterMode.Bilinear;
			t.GetNativeTexturePtr(); // make sure your created texture object is exist in Graphics Card memory
										  // if not the texture will be loaded into Graphics Card memory the first time it is applied to the object.  
			
			_impl.LoadTexture(t, mipmap, true);
			return t;
		}
	}
}
