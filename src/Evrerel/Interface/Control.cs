using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Evrerel.Interface
{
	/// <summary>
	/// Base of the layout tree: Layout sizes and places this control from its parent, then recurses
	/// into active children. Position and size are in pixels with origin at screen centre.
	/// </summary>
	public class Control : MonoBehaviour, IControl
	{
		// predefined sizes of anchor points
		public enum anchor
		{
			/// <summary>
			/// Anchor top-left corner in pixels specified by borderMin parameter.
			/// </summary>
			MIN_SIDE = 0,
			
			/// <summary>
			/// Anchor bottom-right corner in pixels specified by borderMax parameter.
			/// </summary>
			MAX_SIDE = 1,
			
			/// <summary>
			/// Anchor both corners in pixels specified by borderMin and borderMax parameters.
			/// Try to expand control size as much as needed.
			/// </summary>
			BOTH_SIDE = 2,
			
			/// <summary>
			/// Use designSize parameters to set size of the control. Control will be centered inside anchor area.
			/// </summary>
			CENTER = 3,
			
			/// <summary>
			/// Use designSize as a ratio of parent size to control size.
			/// </summary>
			RATIO = 4,
		}

		/// <summary>
		/// Added to the parent's scale type and clamped to 0..1 in Layout and ScaleType.
		/// </summary>
		public enum RelativeScale {
			// shift for relative scale of control, 1 = 2x, -1 = 1/2x
			as_parent = 0,
			small = -1,
			big = 1,
		};
		
		public bool keepProportions = false; // make all pixels equal
		public bool roundPixel = false; // make position whole pixel which decreases blur
		
		/// <summary>
		/// Index 0 is the x-axis anchor, index 1 the y-axis anchor; Layout reads both.
		/// </summary>
		public anchor[] Anchor = {anchor.CENTER, anchor.CENTER};// x-axe and y-axe size anchors
		public Vector2 DesignSize = Vector2.zero;// window size to design using pixels for vertical screens
		
		[HideInInspector]
		public Vector2 InitialSize = Vector2.zero;
		public Vector2 BorderMin = Vector2.zero, BorderMax = Vector2.zero; // padding to screen boundary in design pixels
		public Control.RelativeScale relativeScale = Control.RelativeScale.as_parent;
		[HideInInspector]
		public float forcedScale = 0; // override pixel scale (for example, when scaling control up for display animation), should be canceled later
		
		public bool mouseControl = false;
		
		// result of Layout
		protected Vector2 size = Vector2.zero; // in pixels scaled by pixelScaleExpand, in cubic meter for world-ui
		protected Vector2 position = Vector2.zero; // relative to parent position in pixels scaled by pixelScaleExpand, in cubic meter for world-ui  
		public float alpha = 1.0f;
		protected float finalAlpha = 1.0f;
		/// <summary>
		/// Scale type stored by the last Layout; children read it through ScaleType.
		/// </summary>
		protected int finalScaleType = 1;
		
		/// <summary>
		/// Caches GetComponent&lt;Control&gt; per child transform, including null results, so a
		/// Control added later to a cached transform is not seen.
		/// </summary>
		Dictionary<Transform, Control> components = new Dictionary<Transform, Control>();
		
		// these needed only to set local position without touching world position     
		// NaN equals no position, so the first layout always sets transform.localPosition.
		protected Vector3 local_position = new Vector3(float.NaN, float.NaN, float.NaN);
		
		public float FinalAlpha { get { return finalAlpha; } }
		public int ScaleType {
			get {
				if (relativeScale == RelativeScale.as_parent) return finalScaleType;
				else return Math.Min(1, Math.Max(0, 1 + (int)relativeScale));
			}
		}
		public float PixelScale {
			get {
				// Any nonzero forcedScale wins until it is set back to 0.
				if (forcedScale != 0) return forcedScale;
				return Utils.PixelScale(ScaleType);
			}
		}
		
		public virtual bool MouseControl {
			set {
				if (mouseControl == value) return;
				mouseControl = value;
				// Only an active object is registered; inactive ones register in OnEnable.
				if (gameObject.activeSelf) {
					if (value == true) MouseManager.Register(this);
					else MouseManager.Unregister(this);
				}
			}
			get {
				return mouseControl;
			}
		}
		
		public Control GetComponent(Transform tr)
		{
			Control component;
			if (!components.TryGetValue(tr, out component))
			{
				component = tr.GetComponent<Control>();
				components[tr] = component;
			}
			return component;
		}

		public virtual void Awake()
		{
		}
		
		private void Register()
		{
			MouseManager.Register(this);
		}
		private void Unregister()
		{
			MouseManager.Unregister(this);
		}
		
		public void SetActive(bool active)
		{
			var go = gameObject;
			if (active == go.activeSelf) return;
			go.SetActive(active);
			
			// Activating relays out against the current parent because layout is skipped while
			// inactive.
			if (active == true) Layout(get_parent());
		}
		
		protected virtual void OnEnable()
		{
			// The first DesignSize seen at enable becomes the reference for keepProportions and
			// get_ratio.
			if (InitialSize == Vector2.zero)
				InitialSize = DesignSize;
			
			if (mouseControl == true) Register();
			
			OnEnableImplEvrerel();
		}
		
		protected virtual void OnDisable()
		{
			// Unregisters unconditionally, including controls that never registered.
			Unregister();
			OnDisableImplEvrerel();
		}
		
		// IControl
		
		public virtual void OnBegin(Vector2 pos)
		{
		}
		public virtual void OnEnd()
		{
		}
		public virtual void OnEnableImplEvrerel()
		{
		}
		public virtual void OnDisableImplEvrerel()
		{
		}
		public virtual void OnClick(Vector2 pos)
		{
		}
		public virtual void OnMove(Vector2 pos, Vector2 deltaPos)
		{
		}
		public virtual void OnMoveRight(Vector2 pos, Vector2 deltaPos)
		{
		}
		public virtual void OnMove2(Vector2[] pos, Vector2[] deltaPos)
		{
		}
		public virtual void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
		}
		public virtual void OnSlide2(Vector2[] pos, Vector2[] speed)
		{
		}
		public virtual void OnWheel(float wheel)
		{
		}
		public virtual void OnLoseFocus()
		{
		}
		
		// by default there is no scrollable item in control
		public virtual bool IsScrollable()
		{
			return false;
		}
		
		// mouse event priority: should control be scrolled by mouse event on it
		// if true and if control is scrollable: parent control will not be scrolled
		// if false: parent control will be scrolled instead child control
		// when scrolling is in progress, all mouse events are going only to the scrolled control
		public virtual bool ScrollMousePriority {
			get {
				return false;
			}
		}
		
		// default: Control itself
		// used only when ScrollMousePriority == false
		public virtual Control ScrolledControl {
			get {
				return this;
			}
		}
		
		// this controls how many pixels the mouse can move before OnMove will trigger after OnBegin
		public virtual float ClickLimit()
		{
			// Half of a fifth of an inch, e.g. dpi 320 gives 32 px; with unknown dpi (0) it is 10
			// times PixelScale(1).
			return (Screen.dpi == 0 ? 20 * Utils.PixelScale(1) : Screen.dpi / 5) / 2;
		}
		
		// UiManager -> Layout
		
		// get result size of last Layout in points for fonts or pixels
		public virtual Vector2 get_size(bool in_points)
		{
			// Dividing by PixelScale gives design units, e.g. 200 px at scale 2 is 100 points.
			return in_points ? size / PixelScale : size;
		}
		
		public Vector2 get_expected_size(Control parent, bool in_points)
		{
			return get_expected_size(parent.size, parent.get_ratio(), in_points);
		}
		
		// returns expected size in pixels by invisible size of children
		public Vector2 get_expected_size(Vector2 parent_size, Vector2 parent_ratio, bool in_points)
		{
			var expected = Vector2.zero;
			for (int i = 0; i != 2; ++i)
			{
				if (Anchor[i] == anchor.BOTH_SIDE)
				{
					// Fills the parent minus both borders, e.g. parent 1000, borders 20+30 at
					// scale 2 gives 900.
					expected[i] = parent_size[i] - (BorderMin[i] + BorderMax[i]) * PixelScale;
				}
				else if (Anchor[i] == anchor.RATIO)
				{
					expected[i] = DesignSize[i] * PixelScale * parent_ratio[i];
				}
				else
				{
					expected[i] = DesignSize[i] * PixelScale;
				}
			}
			
			if (keepProportions && InitialSize != Vector2.zero)
			{
				// The control scales uniformly by the smaller axis ratio so it fits; a zero
				// InitialSize axis falls back to the other axis.
				var ratio1 = InitialSize.x > 0 ? expected.x / InitialSize.x : expected.y / InitialSize.y; // ratio by x or y
				var ratio2 = InitialSize.y > 0 ? expected.y / InitialSize.y : ratio1; // ratio by y or x
				expected = InitialSize * Mathf.Min(ratio1, ratio2); // smallest scale by x or y
			}

			return in_points ? expected / PixelScale : expected;
		}
		
		// returns needed size in pixels by invisible children
		public Vector2 get_sufficient_size(bool self_include, bool in_points)
		{
			Vector2 expected = self_include ? DesignSize * PixelScale : Vector2.zero;
			for (int i = 0; i != transform.childCount; ++i)
			{
				Transform child = transform.GetChild(i);
				
				if (!child.gameObject.activeSelf) continue;
				
				Control component = GetComponent(child);
				if (component == null) continue;
				
				// Children report in pixels; their borders are added so the result is the box
				// needed to hold each child with padding.
				expected = Vector2.Max(expected, component.get_sufficient_size(true, false) + (component.BorderMin + component.BorderMax) * PixelScale);
			}
			return in_points ? expected / PixelScale : expected;
		}
		
		public Vector2 get_ratio()
		{
			Vector2 ratio = Vector2.one;
			for (int i = 0; i != 2; ++i)
			{
				// A zero InitialSize axis keeps ratio 1 to avoid division by zero.
				if (InitialSize[i] != 0)
				{
					ratio[i] = size[i] / PixelScale / InitialSize[i];
				}
			}
			return ratio;
		}
		
		public Vector2 get_position()
		{
			return position;
		}
		
		public Control get_parent()
		{
			return transform.parent != null ? GetComponent(transform.parent) : null;
		}
		
		public virtual void Layout(Control parent)
		{
			float parentAlpha = (parent == null) ? alpha : parent.finalAlpha * alpha;
			// Skip a subtree that was and stays invisible; becoming visible again lays it out.
			if (finalAlpha == 0 && parentAlpha == 0)
				return;
			
			finalAlpha = parentAlpha;
			
			// set parent variables
			// when no parent
			int parentType;
			Vector2 parentSize, parentRatio, parentPosition;
			if (parent == null)
			{
				parentType = 1;
				// The root fills the screen with scale type 1 and origin at the centre.
				parentSize = new Vector2 (Screen.width, Screen.height);
				parentRatio = Vector2.one;
				parentPosition = Vector2.zero;
			}
			else
			{
				parentType = parent.ScaleType;
				parentSize = parent.size;
				// The parent ratio is computed only when an axis uses RATIO.
				if (Anchor[0] == anchor.RATIO || Anchor[1] == anchor.RATIO)
					parentRatio = parent.get_ratio();
				else
					parentRatio = Vector2.one;
				parentPosition = parent.position;
			}
			
			finalScaleType = Math.Min(1, Math.Max(0, (int)relativeScale + parentType));
			
			// find aligned size
			size = get_expected_size(parentSize, parentRatio, false);

			// find aligned position
			var alignedPosition = Vector2.zero;
			for (int i = 0; i != 2; ++i)
			{
				if (Anchor[i] == anchor.MIN_SIDE)
					alignedPosition[i] = -parentSize[i] / 2 + size[i] / 2 + BorderMin[i] * PixelScale;
				else if (Anchor[i] == anchor.MAX_SIDE)
					alignedPosition[i] = parentSize[i] / 2 - size[i] / 2 - BorderMax[i] * PixelScale;
				else if (Anchor[i] == anchor.BOTH_SIDE || Anchor[i] == anchor.CENTER)
					alignedPosition[i] = (BorderMin[i] / 2 - BorderMax[i] / 2) * PixelScale;
				else if (Anchor[i] == anchor.RATIO)
					alignedPosition[i] = -parentSize[i] / 2 + (DesignSize[i] / 2 + BorderMin[i]) * PixelScale * parentRatio[i]; // align to parent ratio
			}
						
			// position is absolute centered screen space, so the parent's position is added.
			position = parentPosition + alignedPosition;
			
			// align pixels
			if (roundPixel)
			{
				var pos = new Vector2(Screen.width, Screen.height) / 2;
				var wpos = position + pos; // convert to pixels
				// Rounded in bottom-left pixel space so edges land on whole pixels, not on
				// centered half-pixels.
				wpos = new Vector2(Mathf.FloorToInt(wpos.x + 0.5f), Mathf.FloorToInt(wpos.y + 0.5f)); // round to integer
				position = wpos - pos; // convert back to vector
			}
			
			// set local position
			var local_position = new Vector3 (position.x, position.y, transform.localPosition.z);
			if (parent != null)
			{
				// The parent's world position is subtracted to get a local offset; this assumes
				// world units match pixels.
				local_position.x -= transform.parent.position.x;
				local_position.y -= transform.parent.position.y;
			}
			// transform.localPosition is written only when the value changed.
			if (this.local_position != local_position)
			{
				this.local_position = local_position;
				transform.localPosition = local_position;
			}
			
			// layout additional features
			OnLayout();
			
			// layout children
			int childCount = transform.childCount;
			for (int i = 0; i != childCount; ++i)
			{
				Transform child = transform.GetChild(i);
				
				if (!child.gameObject.activeSelf) continue;
				
				Control component = GetComponent (child);
				if (component == null) continue;
				
				component.Layout(this);
			}
		}
		
		public virtual void OnLayout()
		{
		}
		
		public bool InRect(Vector2 position, Vector2 size, Vector2 screenPos)
		{
			var pos = screenPos - new Vector2(Screen.width, Screen.height) / 2;
			// Min edges are inclusive and max edges exclusive, so adjacent controls never both hit
			// one pixel.
			return pos.x >= position.x - size.x / 2 && pos.x < position.x + size.x / 2 &&
				pos.y >= position.y - size.y / 2 && pos.y < position.y + size.y / 2;
		}
		
		public virtual bool HitTest(Vector2 pos)
		{
			return InRect(position, size, pos);
		}
		
		void OnDestroy()
		{
		}

		// avoid blur
		public float WholePixel(double x)
		{
			var pos = x * PixelScale;
			// Already on a whole pixel: x is returned unchanged; otherwise it is rounded to the
			// nearest pixel and converted back, e.g. 10.3 at scale 2 gives 10.5.
			if((float)pos == (int)pos)
				return (float)x;
			else
				return (float)(Math.Floor(pos + 0.5) / PixelScale);
		}
		
		public float EvenSize(double x)
		{
			// Rounds half of x up to a whole pixel and doubles, giving an even pixel count so a
			// centered control stays pixel aligned.
			return (float)(Math.Ceiling(x / 2 * PixelScale) / PixelScale * 2);
		}
		
		public Vector2 WholeVector(double x, double y)
		{
			return new Vector2(WholePixel(x), WholePixel(y));
		}
		
		public Vector2 WholeVector(Vector2 v)
		{
			return WholeVector(v.x, v.y);
		}
	}
	
	public static class ControlExtensions
	{
		/// <summary>
		/// canBeMissing is not read; a missing child always yields null.
		/// </summary>
		public static T GetChild<T>(this Control control, string childName, bool canBeMissing = false) where T : Component
		{
			var child = control.transform.Find(childName);
			return child != null
				? child.GetComponent<T>()
				: null;
		}
	}
}
