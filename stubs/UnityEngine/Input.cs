// Stand-in for UnityEngine (not the real engine, which is not rebuilt): Input (fed by the stand-in-only SetMouse/SetKey, edges per Engine.Frame), Screen, Display, SleepTimeout.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8,
		Escape = 27
	}

	public static class Input
	{
		static Vector2 mouse;
		static bool pressed, wasPressed, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		// Pixels, origin bottom-left.
		public static Vector3 mousePosition { get { return new Vector3(mouse.x, mouse.y, 0f); } }

		// Only the left button (0) is ever pressed.
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// Stand-in only: the state the next Engine.Frame sees.
		public static void SetMouse(Vector2 position, bool pressed)
		{
			mouse = position;
			Input.pressed = pressed;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		internal static void NextFrame()
		{
			down = pressed && !wasPressed;
			up = !pressed && wasPressed;
			wasPressed = pressed;
			keysDown.Clear();
			foreach (KeyCode k in keys)
				if (!previousKeys.Contains(k))
					keysDown.Add(k);
			previousKeys.Clear();
			previousKeys.UnionWith(keys);
		}

		internal static void Reset()
		{
			mouse = Vector2.zero;
			pressed = wasPressed = down = up = false;
			keys.Clear();
			previousKeys.Clear();
			keysDown.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		/// <summary>
		/// Always 320 here, whereas Unity reports the device's actual dpi, or 0 when it cannot
		/// tell.
		/// </summary>
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// The fullscreen argument is ignored here, while Unity also switches full-screen mode with
		/// it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public sealed class Display
	{
		public static Display main { get; } = new Display();

		public int renderingWidth { get { return Screen.width; } }
		public int renderingHeight { get { return Screen.height; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
