using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Evrerel
{
	//
	// IQLoaderImpl
	//
	// Interface for native 'QLoader2' system.
    //
	internal interface IQLoaderImpl
	{
        //
        // Bool FileExists
        //
        // Determines whether the specified file exists in the native platform.
        //
        bool FileExists (string str);

        //
        // Bool LoadTextureData (TextureLoadItem item)
        //
        // Requests the native side to load the texture data asynchronously.
        //
        bool LoadTextureData (TextureLoadItem item);
        
        //
        // Bool LoadTextureDataSynch (TextureLoadItem item, out int width, out int height, out int alpha)
        //
        // Requests the native side to load the texture data synchronously.
        //
        bool LoadTextureDataSynch (TextureLoadItem item, out int width, out int height, out int alpha);

        //
        // Bool Load Texture (Texture2D texture, bool mipmap, bool sync)
        //
        // Instructs the native system to load all available data for the specified texture, optionally
        // generating mipmaps for it and optionally blocking until all textures are loaded.
        //
        bool LoadTexture (Texture2D texture, bool mipmap, bool sync);

        //
        // Bool FreeTexture (int textureID)
        //
        // Instructs the native system to free all texture data associated with the given texture ID.
        //
        bool FreeTexture (int textureID);

        //
        // Bool Reset
        //
        // Instructs the native system to reset its state.
        //
        bool Reset ();
        
        //
        // Void RegisterOnDataLoadedCallback
        //
        // Passes a GC handle to the target object and method to call on the native side, to be later invoked once
        // data requested to be loaded is ready. The native system defines the signature of the delegate type.
        //
        void RegisterOnDataLoadedCallback (GCHandle handle, string delegateFunction);

        //
        // Void RegisterOnTextureLoadedCallback
        //
        // Passes a GC handle to the target object and method to call on the native side, to be later invoked after
        // the data for a requested texture has been loaded and can be uploaded to the native GPU. The native system
        // defines the signature of the delegate type.
        //
        void RegisterOnTextureLoadedCallback (GCHandle handle, string delegateFunction);
	}
}
