/*
 * Builds a nine-slice mesh on a 4×4 vertex grid whose texture UVs keep the border regions at their
 * pixel size, plus a second UV set that spans the whole sprite evenly. SetImage places an extra
 * texture on the material. UpdateMesh derives the grid lines from the sprite size and the border
 * widths times PixelScale, and the texture coordinates from the uv rectangle times uvScale.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class MaskedSprite : Sprite9
	{
		public MaskedSprite() : base() {}
		
		/// <summary>
		/// Eighteen triangles, two per grid cell, index vertices as column × 4 + row and cover all
		/// nine cells, with the centre cell last.
		/// </summary>
		static int[] triangles = {
			0, 1, 4,    4, 1, 5,    1, 2, 5,    5, 2, 6,    2, 3, 6,    6, 3, 7,
			4, 5, 8,    8, 5, 9,    6, 7, 10,   10, 7, 11,  8, 9, 12,  12, 9, 13, 9, 10, 13,   13, 10, 14,   10, 11, 14,   14, 11, 15,
			5, 6, 9,    9, 6, 10
		};
		
		/// <summary>
		/// Size used to normalize UVs: uv_size × uvScale, or the material texture's pixel size when
		/// uv_size is zero and a texture is present.
		/// </summary>
		public Vector2 ScaledUVSizeMasked() {
			if (uv_size == Vector2.zero) {
				var mat = meshRenderer.material;
				if (mat != null) {
					var tex = mat.mainTexture;
					if (tex != null) {
						return new Vector2(tex.width, tex.height);
					}
				}
			}
			return uv_size * uvScale;
		}
		
		public override void UpdateMesh ()
		{
			Vector2 sz = ScaledUVSizeMasked();
			float width = sz.x;
			float height = sz.y;
			// A zero size would divide by zero in the UV maths below, so the mesh is left
			// unchanged.
			if (width == 0.0f || height == 0.0f)
				return;
			
			// Outer edges sit at ±half the size and inner lines are inset by the border widths
			// times PixelScale; each column stores its rows in the order verti0, verti1, verti3,
			// verti2.
			float verti0 = -0.5f * size.y;
			float verti1 = verti0 + BorderBottom * PixelScale;
			float verti2 = -verti0;
			float verti3 = verti2 - BorderTop * PixelScale;
			
			float horiz0 = -0.5f * size.x;
			float horiz1 = horiz0 + BorderLeft * PixelScale;
			float horiz2 = -horiz0;
			float horiz3 = horiz2 - BorderRight * PixelScale;
			
			Mesh msh = meshFilter.mesh;
			msh.vertices = new Vector3[16] {    // corners of squares (from top to bottom, from left to right)
				new Vector3(horiz0, verti0, 0),	new Vector3(horiz0, verti1, 0),	new Vector3(horiz0, verti3, 0),	new Vector3(horiz0, verti2, 0),
				new Vector3(horiz1, verti0, 0),	new Vector3(horiz1, verti1, 0),	new Vector3(horiz1, verti3, 0),	new Vector3(horiz1, verti2, 0),
				new Vector3(horiz3, verti0, 0),	new Vector3(horiz3, verti1, 0),	new Vector3(horiz3, verti3, 0),	new Vector3(horiz3, verti2, 0),
				new Vector3(horiz2, verti0, 0),	new Vector3(horiz2, verti1, 0),	new Vector3(horiz2, verti3, 0),	new Vector3(horiz2, verti2, 0)
			};
			msh.triangles = triangles;
			
			// fill texture coords
			Vector2 tex0 = new Vector2(uv_left * uvScale / width,					1-(uv_top + uv_height) * uvScale / height);
			Vector2 tex1 = new Vector2((uv_left + BorderLeft) * uvScale / width,	1-(uv_top + uv_height - BorderBottom) * uvScale / height);
			Vector2 tex2 = new Vector2((uv_left + uv_width - BorderRight) * uvScale / width,	1-(uv_top + BorderTop) * uvScale / height);
			Vector2 tex3 = new Vector2((uv_left + uv_width) * uvScale / width,		1-uv_top * uvScale / height);
			msh.uv = new Vector2[16] {
				tex0,							new Vector2(tex0.x, tex1.y),	new Vector2(tex0.x, tex2.y),		new Vector2(tex0.x, tex3.y),	
				new Vector2(tex1.x, tex0.y),	tex1,							new Vector2(tex1.x, tex2.y),		new Vector2(tex1.x, tex3.y),	 
				new Vector2(tex2.x, tex0.y),	new Vector2(tex2.x, tex1.y),	tex2,								new Vector2(tex2.x, tex3.y),	
				new Vector2(tex3.x, tex0.y),	new Vector2(tex3.x, tex1.y),	new Vector2(tex3.x, tex2.y),		tex3
			};
			// uv2 holds each vertex's fractional position across the sprite, 0 at one corner and 1
			// at the opposite one, so a texture sampled through it is stretched evenly rather than
			// nine-sliced.
			Vector2 mask0 = new Vector2(0.0f, 0.0f);
			Vector2 mask1 = new Vector2((horiz1 - horiz0) / (horiz2 - horiz0), (verti1 - verti0) / (verti2 - verti0));
			Vector2 mask2 = new Vector2((horiz3 - horiz0) / (horiz2 - horiz0), (verti3 - verti0) / (verti2 - verti0));
			Vector2 mask3 = new Vector2(1.0f, 1.0f);
			msh.uv2 = new Vector2[16] {
				mask0,							new Vector2(mask0.x, mask1.y),	new Vector2(mask0.x, mask2.y),		new Vector2(mask0.x, mask3.y),	
				new Vector2(mask1.x, mask0.y),	mask1,							new Vector2(mask1.x, mask2.y),		new Vector2(mask1.x, mask3.y),	 
				new Vector2(mask2.x, mask0.y),	new Vector2(mask2.x, mask1.y),	mask2,								new Vector2(mask2.x, mask3.y),	
				new Vector2(mask3.x, mask0.y),	new Vector2(mask3.x, mask1.y),	new Vector2(mask3.x, mask2.y),		mask3
			};
			
			msh.RecalculateBounds();
		}
		
		/// <summary>
		/// Looks up an image through AppropriateResource for the current PixelScale, binds it to
		/// the material's _AdditionalTex, then rebuilds the mesh and colours. It logs and returns
		/// false when the renderer, material or image is missing.
		/// </summary>
		public bool SetImage(string folder, string name)
		{
			if (meshRenderer == null || meshRenderer.material == null) {
				Debug.Log("MaskedSprite.SetImage: " + folder + " - " + name + " no mesh renderer");
				return false;
			}
			sharedMaterialAvailable = false;
			float border = 0.0f;
			Texture image = AppropriateResource(name, folder, PixelScale, ref border);
			if (image == null) {
				Debug.Log("MaskedSprite.SetImage: " + folder + " - " + name + " is null");
				return false;
			}
			meshRenderer.material.SetTexture("_AdditionalTex", image);
			meshRenderer.material.name = folder + name;
			UpdateMesh();
			UpdateColors();
			return true;
		}
	}
}
