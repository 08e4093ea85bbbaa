using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Textured quad of the laid-out size. The uv rectangle is in design units of the texture;
	/// uvScale turns them into texture pixels. Nothing is drawn: texture, mesh and colour are kept.
	/// </summary>
	public class SpriteBase : Colored
	{
		/// <summary>
		/// Loaded from Resources "Textures/&lt;textureName&gt;" at the next layout after it changes.
		/// </summary>
		public string textureName;
		/// <summary>
		/// Shown while no texture has been set.
		/// </summary>
		public Texture2D optionalTexture;
		public float uv_left, uv_top, uv_width, uv_height;
		/// <summary>
		/// Texture size in uv units; zero means the texture's own pixel size.
		/// </summary>
		public Vector2 uv_size;
		public float uvScale = 1;

		protected MeshFilter meshFilter;
		protected MeshRenderer meshRenderer;
		protected bool sharedMaterialAvailable = true;
		protected Texture texture;
		string loadedTextureName;
		Vector2 meshSize;

		public override void Awake()
		{
			base.Awake();
			meshFilter = GetComponent<MeshFilter>();
			if (meshFilter == null)
				meshFilter = gameObject.AddComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();
			meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer == null)
				meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		public void SetTexture(Texture t)
		{
			texture = t;
			UpdateMesh();
		}

		/// <summary>
		/// Only one resolution is shipped, so the texture at folder + name serves every scale and the
		/// border stays as given.
		/// </summary>
		protected Texture AppropriateResource(string name, string folder, float scale, ref float border)
		{
			return Resources.Load(folder + name) as Texture;
		}

		public Vector2 ScaledUVSize()
		{
			var tex = texture != null ? texture : optionalTexture;
			if (uv_size == Vector2.zero && tex != null)
				return new Vector2(tex.width, tex.height);
			return uv_size * uvScale;
		}

		public override void OnLayout()
		{
			if (!string.IsNullOrEmpty(textureName) && textureName != loadedTextureName)
			{
				loadedTextureName = textureName;
				float border = 0;
				texture = AppropriateResource(textureName, "Textures/", PixelScale, ref border);
				meshSize = Vector2.zero;
			}
			// Uv changes rebuild through UpdateMesh at once; a new laid-out size rebuilds here.
			if (meshSize != size)
			{
				meshSize = size;
				UpdateMesh();
			}
			UpdateColors();
		}

		public virtual void UpdateMesh()
		{
			Vector2 sz = ScaledUVSize();
			// Before Awake there is no mesh; without a texture size the uv division is undefined.
			if (meshFilter == null || sz.x == 0 || sz.y == 0)
				return;
			Mesh msh = meshFilter.mesh;
			msh.vertices = new Vector3[] {
				new Vector3(-size.x / 2, -size.y / 2, 0), new Vector3(-size.x / 2, size.y / 2, 0),
				new Vector3(size.x / 2, -size.y / 2, 0), new Vector3(size.x / 2, size.y / 2, 0)
			};
			msh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
			// Uv top is measured down from the texture's top edge.
			float left = uv_left * uvScale / sz.x, right = (uv_left + uv_width) * uvScale / sz.x;
			float bottom = 1 - (uv_top + uv_height) * uvScale / sz.y, top = 1 - uv_top * uvScale / sz.y;
			msh.uv = new Vector2[] {
				new Vector2(left, bottom), new Vector2(left, top), new Vector2(right, bottom), new Vector2(right, top)
			};
			msh.RecalculateBounds();
		}

		/// <summary>
		/// The colour with the laid-out alpha applied.
		/// </summary>
		protected void UpdateColors()
		{
			finalColor = color;
			finalColor.a *= FinalAlpha;
		}
	}
}
