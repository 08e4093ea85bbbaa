/*
 * Adds its own orthographic Camera that draws only the layer named by layerName, clearing only
 * depth, at the given depth. On each layout it fits the camera's pixel rect to the control's
 * on-screen rectangle, clamped to the screen. Half that height becomes the orthographic size, so
 * one world unit equals one pixel vertically, and objects in that layer outside the rectangle are
 * not drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrerel.Interface
{
	// basically, SetScissorRect for a control
	// just for all controls what uses this class in Layout()->OnLayout()
	// WARNING: MEGA-HACK! ortographic camera with in-pixel size for world-ui
	// and creates additional camera every instance
	public class ClippingPanel : Control
	{
		protected Camera clippingCamera;
		public string layerName = "List";
		public int depth = 50;
		
		public override void Awake()
		{
			base.Awake();
			
			clippingCamera = gameObject.AddComponent<Camera>();
			clippingCamera.orthographic = true;
			
			int mask = 1 << LayerMask.NameToLayer(layerName);
			
			clippingCamera.cullingMask = mask;
			clippingCamera.clearFlags = CameraClearFlags.Depth;
			clippingCamera.depth = depth;
			
			// A near plane this far negative also draws layer objects lying behind the camera's z.
			clippingCamera.nearClipPlane = -10000.0f;
			clippingCamera.farClipPlane = 10000.0f;
		}
		
		public static Rect ScreenClipping(Vector2 pos, Vector2 sz)
		{	
			// Centre-relative pos is shifted into screen pixels. Example: on a 1920x1080 screen,
			// pos (100,0) and sz (400,200) give corner (860,440) and Rect(860,440,400,200); pos
			// (-900,0) gives x = -140, which is clamped to 0, so the width is 260.
			var aabbSize = new Vector2(Screen.width, Screen.height) / 2 + pos - sz / 2;
			
			var newBeg = new Vector2(Mathf.Min(aabbSize.x, aabbSize.x + sz.x), Mathf.Min(aabbSize.y, aabbSize.y + sz.y));
			var newEnd = new Vector2(Mathf.Max(aabbSize.x, aabbSize.x + sz.x), Mathf.Max(aabbSize.y, aabbSize.y + sz.y));

			newBeg.x = Mathf.Max(0, newBeg.x);
			newBeg.y = Mathf.Max(0, newBeg.y);
			
			newEnd.x = Mathf.Min(Screen.width, newEnd.x);
			newEnd.y = Mathf.Min(Screen.height, newEnd.y);
			
			return new Rect (newBeg.x, newBeg.y, newEnd.x - newBeg.x, newEnd.y - newBeg.y);
		}
		
		public override void OnLayout ()
		{
			clippingCamera.pixelRect = ScreenClipping(this.position, this.size);
			
			clippingCamera.orthographicSize = clippingCamera.pixelRect.height / 2;
			// Centres the camera on the rect in the same screen-centred coordinates
			// Control.position uses, keeping the current z.
			transform.position = new Vector3(clippingCamera.pixelRect.x + clippingCamera.pixelRect.width / 2 - Screen.width / 2.0f
				, clippingCamera.pixelRect.y + clippingCamera.pixelRect.height / 2 - Screen.height / 2.0f, this.transform.position.z);
		}
	}	
}
