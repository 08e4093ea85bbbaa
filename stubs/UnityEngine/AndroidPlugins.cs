// Stand-in for the Java side of two Android plug-ins (not the real ones), reached through the bridge in Android.cs: the ETC texture loader and the native text field.
using System.IO;

namespace UnityEngine
{
	// com.renranix.solarwalk.TextureLoader: reads the image file to learn its size and answers through
	// UnitySendMessage as the plug-in does: data "width height alpha 0", then texture "0" (loaded, not sync).
	// A missing file loads nothing. The pixels are not uploaded (nothing is drawn).
	class TextureLoaderJava : JavaStandIn
	{
		internal static readonly TextureLoaderJava instance = new TextureLoaderJava();
		string objectName, dataMethod, textureMethod;
		Texture2D sync;

		internal override object Call(string method, object[] args)
		{
			switch (method)
			{
				case "instance":
					return this;
				case "SetDataLoadedCallback":
					objectName = (string)args[0];
					dataMethod = (string)args[1];
					break;
				case "SetTextureLoadedCallback":
					objectName = (string)args[0];
					textureMethod = (string)args[1];
					break;
				case "FileExists":
					return File.Exists((string)args[0]);
				case "LoadTextureData":
					string path = (string)args[0];
					if (!File.Exists(path))
						return false;
					var image = new Texture2D(path, File.ReadAllBytes(path));
					if ((bool)args[2])
						sync = image;
					else
						JavaBridge.SendMessage(objectName, dataMethod, image.width + " " + image.height + " 0 0");
					return true;
				case "GetPictureSize":
					return sync.width;
				case "GetAlpha":
					return 0;
				case "LoadTexture":
					if (!(bool)args[2])
						JavaBridge.SendMessage(objectName, textureMethod, "0");
					return true;
				case "Free":
				case "Reset":
					return true;
			}
			return null;
		}
	}

	// com.evrerel.unityedittext.EditTextPlugin: keeps the text and cursor; each change is reported to the
	// object named in Init as TextChangedMessage, as the native view's watcher does.
	class EditTextPluginJava : JavaStandIn
	{
		string objectName, text = "";
		int cursor;

		internal override object Call(string method, object[] args)
		{
			switch (method)
			{
				case "Init":
					objectName = (string)args[0];
					break;
				case "SetText":
					text = (string)args[0];
					cursor = args.Length > 1 ? (int)args[1] : text.Length;
					JavaBridge.SendMessage(objectName, "TextChangedMessage", text);
					break;
				case "GetText":
					return text;
				case "GetSelectionStart":
				case "GetSelectionEnd":
					return cursor;
			}
			return null;
		}
	}
}
