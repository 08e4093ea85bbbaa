// Stand-in for UnityEngine (not the real engine; the renderer is not rebuilt): cameras, meshes, materials, shaders, GL and Graphics keep values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	// An orthographic camera in pixel units: screen = world - camera position + half the pixel size.
	public class Camera : Behaviour
	{
		Rect viewport = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// Always null here, while Unity gives the camera that is rendering at that moment.
		/// </summary>
		public static Camera current { get { return null; } }

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }
		public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
		public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect rect { get { return viewport; } set { viewport = value; } }

		public Rect pixelRect
		{
			get { return new Rect(viewport.x * TargetWidth, viewport.y * TargetHeight, viewport.width * TargetWidth, viewport.height * TargetHeight); }
			set { viewport = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public void ResetAspect() { }
		/// <summary>
		/// Identity here, while Unity goes back to the projection built from the camera's own
		/// settings.
		/// </summary>
		public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
		public void ResetWorldToCameraMatrix() { worldToCameraMatrix = Matrix4x4.identity; }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 c = transform.position;
			return new Vector3(p.x - c.x + r.x + r.width / 2f, p.y - c.y + r.y + r.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 c = transform.position;
			return new Vector3(p.x - r.x - r.width / 2f + c.x, p.y - r.y - r.height / 2f + c.y, p.z + c.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z);
		}
	}

	public class Shader : Object
	{
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
		public static void SetGlobalTexture(string propertyName, Texture tex) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { object v; return values.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
			set { values["_Color"] = value; }
		}

		public Texture mainTexture
		{
			get { object v; return values.TryGetValue("_MainTex", out v) ? (Texture)v : null; }
			set { values["_MainTex"] = value; }
		}

		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
				for (int i = 0; i < 3; i++)
				{
					min[i] = Mathf.Min(min[i], v[i]);
					max[i] = Mathf.Max(max[i], v[i]);
				}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class Renderer : Component
	{
		public Material[] materials { get; set; } = new Material[0];

		public Material material
		{
			// This hands back the shared first material, while Unity's Renderer.material makes and
			// returns a copy for this renderer alone.
			get { return materials.Length > 0 ? materials[0] : null; }
			set { materials = new Material[] { value }; }
		}

		// The mesh's bounds moved to the object's position.
		public Bounds bounds
		{
			// Only the position moves the box here. Rotation and scale are ignored, while Unity's
			// box encloses the fully transformed mesh in world space.
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds b = f != null && f.mesh != null ? f.mesh.bounds : new Bounds();
				b.center = b.center + transform.position;
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	/// <summary>
	/// NameToLayer gives 0 even for a name with no layer, where Unity gives -1.
	/// </summary>
	public struct LayerMask
	{
		// Layer names are not kept: every name is layer 0 ("Default").
		public static int NameToLayer(string layerName) { return 0; }
	}

	public static class GL
	{
		public static void Begin(int mode) { }
		public static void End() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void TexCoord2(float x, float y) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
	}
}
