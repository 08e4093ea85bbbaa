/*
 * A sectioned list that scrolls along one axis and keeps live controls only for the headers and
 * items that overlap the visible span. Subclasses supply section and item counts, sizes and
 * controls through the virtual methods. CalculateOffsets turns those sizes into cumulative offsets
 * and totalSpace. OnLayout then uses the offsets with scrollPosition to drop off-screen controls
 * and to create or reposition visible ones, and section headers stick to the leading edge. OnMove
 * and OnSlide change scrollPosition and targetPosition, and Update eases scrollPosition from
 * releasePosition toward targetPosition once this control is no longer being scrolled. Setting
 * totalSpace to zero makes the next OnLayout, ScrollToPos or ScrollToItem rebuild the offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Interface
{
	public class ListControl : Control, IListControl
	{
		/// <summary>
		/// Axis index used on every Vector2 here; 1 lays content out from the max side and 0 from
		/// the min side, and drag deltas are negated for 0.
		/// </summary>
		public int Dimension = 1;
		public ClippingPanel clippingPanel;
		
		/// <summary>
		/// Converts between distance and speed: a move of D units is stored as speed D × 2, and
		/// TargetPos projects speed / 2 ahead.
		/// </summary>
		const float scrollFriction = 2.0f;
		/// <summary>
		/// Live controls keyed by section, or by (section, index); a null value is kept when the
		/// factory returned null, so the factory is not called again while that slot stays visible.
		/// </summary>
		private Dictionary<int, Control> visibleHeaders = new Dictionary<int, Control>();
		private List<float> headerSpaces = new List<float>();
		private List<float> headerOffsets = new List<float>();
		private Dictionary<KeyValuePair<int, int>, Control> visibleItems = new Dictionary<KeyValuePair<int, int>, Control>();
		/// <summary>
		/// Per-section item sizes and absolute start offsets filled by CalculateOffsets; offsets
		/// ascend while sizes are non-negative, which the layout loops and the snap search rely on.
		/// </summary>
		private List<List<float>> itemSpaces = new List<List<float>>();
		private List<List<float>> itemOffsets = new List<List<float>>();
		/// <summary>
		/// Sum of all header and item spaces in design units (size / PixelScale); zero means the
		/// offsets must be recomputed.
		/// </summary>
		private float totalSpace = 0.0f;
		
		/// <summary>
		/// scrollPosition is the content offset at the leading edge; Update animates it from
		/// releasePosition, stored with releaseTime by SaveReleaseState, toward targetPosition, and
		/// releaseTime 0 means no animation is running.
		/// </summary>
		private float scrollPosition = 0.0f;
		private float scrollSpeed = 0.0f;
		private float targetPosition = 0.0f;
		private float releasePosition = 0.0f;
		private float releaseTime = 0;
		
		private bool useWholePixelDisplacement = true;
		
		public bool discreteMagnet = true;
		
		// overridables
		public virtual int SectionCount() {
			return 1;
		}
		public virtual int ItemCount(int section) {
			return 0;
		}
		public virtual Control CreateHeader(int section) {
			return null;
		}
		public virtual Control CreateItem (int section, int index)
		{
			return null;
		}
		public virtual bool WillHeaderDestroy(Control ctrl, int section) {
			return true;
		}
		public virtual bool WillItemDestroy(Control ctrl, int section, int index) {
			return true;
		}
		public virtual float GetHeaderSpace(int section) {
			return 0.0f;
		}
		public virtual float GetItemSpace (int section, int index)
		{
			return 0.0f;
		}
		public virtual void OnItemClick(int section, int index) {
		}
		public virtual void OnHeaderClick(int section) {
		}
		public virtual void OnBesideClick() {
		}
		public bool IsLastItemInSection(int section, int index) {
			return index == ItemCount(section) - 1;
		}
		
		
		/// <summary>
		/// A click while moving faster than 50 units/s or while overscrolled only halts the motion.
		/// Otherwise the click coordinate, relative to the screen centre on the scroll axis, is
		/// tested against each visible control's centre and extent, headers first, so a stuck
		/// header lying over an item wins.
		/// </summary>
		public override void OnClick (Vector2 pos)
		{
			// check if scrolling
			if (Mathf.Abs(scrollSpeed) > 50.0f 
		   	 || scrollPosition < 0.0f 
		   	 || scrollPosition > Mathf.Max(0.0f, totalSpace - size[Dimension] / PixelScale)) {
				StopScrolling();
				return;
			}
			// find component where clicked
			float click = (pos - 0.5f * new Vector2(Screen.width, Screen.height))[Dimension];
			foreach (var header in visibleHeaders) {
				if (header.Value == null)
					continue;
				float center = header.Value.get_position()[Dimension];
				float size = header.Value.get_size(false)[Dimension];
				if (center - size / 2 < click && center + size / 2 > click) {
					OnHeaderClick(header.Key);
					return;
				}
			}
			foreach (var item in visibleItems) {
				if (item.Value == null)
					continue;
				float center = item.Value.get_position()[Dimension];
				float size = item.Value.get_size(false)[Dimension];
				if (center - size / 2 < click && center + size / 2 > click) {
					OnItemClick(item.Key.Key, item.Key.Value);
					return;
				}
			}
			OnBesideClick();	// nothing clicked
		}
		
		/// <summary>
		/// Drag handler that moves scrollPosition by the pointer delta in design units and sets
		/// targetPosition to match, so Update's easing has nothing to do until release.
		/// </summary>
		public override void OnMove (Vector2 pos, Vector2 deltaPos)
		{
			float ownsize = size[Dimension] / PixelScale;
			if (totalSpace <= ownsize)
				return;
			float d = deltaPos[Dimension] / PixelScale;
			float maxscroll = Mathf.Max(0.0f, totalSpace - ownsize);
			// check if outside bounds
			if (scrollPosition < 0.0f || scrollPosition > maxscroll) {
				float outside = scrollPosition < 0.0f ? -scrollPosition : scrollPosition - maxscroll;
				d *= Mathf.Max(0.0f, 0.5f - (ownsize > 0 ? outside / ownsize : 0.0f));
			}
			if (Dimension == 0) d *= -1;
			scrollPosition += d;
			// calculate speed
			targetPosition = scrollPosition;
			SaveReleaseState();
		}
		
		/// <summary>
		/// Fling on release: the first scrollSpeed is the raw drag velocity, which TargetPos reads
		/// to project a stop point. It is then replaced by (target − position) × scrollFriction, so
		/// the stored speed matches the chosen target.
		/// </summary>
		public override void OnSlide (Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
			if (totalSpace <= size[Dimension] / PixelScale)
				return;
			float d = deltaPos[Dimension] / PixelScale;
			if (Dimension == 0) d *= -1;
			if (d != 0.0f && deltaTime != 0.0f)
				scrollSpeed = d / deltaTime;
			else
				scrollSpeed = 0.0f;
			targetPosition = TargetPos;
			scrollSpeed = (targetPosition - scrollPosition) * scrollFriction;
			SaveReleaseState();
		}
		
		/// <summary>
		/// Snap points for the magnet. Each item entry is headerOffsets[s] plus the items before it
		/// in section s, which equals itemOffsets[s][i] − headerSpaces[s], the scroll position that
		/// puts the item right after its stuck header, as ScrollToItem computes. Each section also
		/// adds one entry after its last item, and when everything fits in view only those
		/// per-section entries are produced.
		/// </summary>
		List<float> listOffsets() {
			List<float> list = new List<float>();
			
			float size = this.size[Dimension] / PixelScale;
			float cur = 0.0f;
			for (int s = 0; s != headerSpaces.Count; s++) {
				if ( totalSpace > size ) {
					for (int i = 0; i != itemSpaces[s].Count; i++) {
						list.Add(cur);
						cur += itemSpaces[s][i];
					}
				}
				list.Add(cur);
				cur += headerSpaces[s];
			}
			return list;
		}
		
		/// <summary>
		/// Projected resting position is the current position plus speed / scrollFriction, clamped
		/// to [0, maxscroll] if it lands outside, otherwise snapped to the nearest snap point when
		/// discreteMagnet is set.
		/// </summary>
		float TargetPos {
			get {
				if (totalSpace == 0.0f) 
					return 0.0f;
				List<float> offsets = listOffsets();
				if (offsets.Count == 0)
					return 0.0f;
				float target = scrollPosition + scrollSpeed / scrollFriction;
				float maxscroll = Mathf.Max(0.0f, totalSpace - size[Dimension] / PixelScale);
				if (target < 0.0f || target > maxscroll) {
					target = Mathf.Clamp(target, 0.0f, maxscroll);
				} else if (discreteMagnet && offsets.Count > 0) {
					// Binary search narrows to two neighbouring snap points and the nearer wins,
					// with ties going to next. For offsets 0, 40, 80, 120 and target 55 it ends at
					// 40 and 80, and 15 < 25 picks 40.
					int prev = 0, next = offsets.Count - 1;
					while (next > prev+1) {
						int midd = (prev+next) / 2;
						if (target < offsets[midd])
							next = midd;
						else
							prev = midd;
					}
					prev = (target - offsets[prev] < offsets[next] - target) ? prev : next;
					// Taking the minimum with maxscroll keeps a snap point near the end from
					// scrolling past the last full view.
					target = Mathf.Min(offsets[prev], maxscroll);
				}
				return target;
			}
		}
		
		void SaveReleaseState() {
			releasePosition = scrollPosition;
			releaseTime = Time.time;
		}
		
		public override bool IsScrollable() {
			return true;
		}
		public override bool ScrollMousePriority {
			get { return Mathf.Abs(scrollPosition - targetPosition) > 1; }
		}
		
		/// <summary>
		/// Sticky header position in the view: it stays at 0 once scrolled past its offset, but the
		/// next header pushes it out and it never exceeds nextOffset − scroll − ownSpace. For
		/// offsets 0 and 300, space 40 and scroll 280 this gives min(0, −20) = −20.
		/// </summary>
		float HeaderPos(int s) {
			float pos = Mathf.Max(0.0f, headerOffsets[s] - scrollPosition);
			if (s < headerOffsets.Count - 1) {
				pos = Mathf.Min(headerOffsets[s+1] - scrollPosition - headerSpaces[s], pos);
			}
			return pos;
		}
		
		float ClampPos(float pos) {
			return Mathf.Clamp(pos, 0.0f, Mathf.Max(0.0f, totalSpace - size[Dimension] / PixelScale));
		}
		
		/// <summary>
		/// Creates the clipping panel on first use and moves this object to its layer. It rebuilds
		/// the offsets if they were reset, removes controls that left the view or whose indices no
		/// longer exist, then creates or repositions every header and item overlapping [0, view).
		/// </summary>
		public override void OnLayout ()
		{
			// clipping panel
			if (clippingPanel == null) {
				GameObject panel = new GameObject("ClippingPanel");
				panel.transform.parent = gameObject.transform;
				clippingPanel = panel.AddComponent<ClippingPanel>();
				clippingPanel.Anchor = new anchor[2] {anchor.BOTH_SIDE, anchor.BOTH_SIDE};
			}
			gameObject.layer = LayerMask.NameToLayer(clippingPanel.layerName);
			
			// update layout
			float mysize = size[Dimension] / PixelScale;
			// After a reset this remembers the first visible item and the fraction of it already
			// scrolled past, rebuilds the offsets, and restarts at that fraction, easing to the
			// item's start, or to its end if more than half was past. An item at 200 with space 50
			// and scroll 230 gives fraction 0.6, so the target is the new offset + 50.
			if (totalSpace == 0.0f) {		// first update
				// Key −1 means there is nothing to restore; the restore check requires a key ≥ 0.
				KeyValuePair<int, int> firstitem = new KeyValuePair<int, int>(-1, 0);
				float firstitemoffset = 0;
				// store first displayed item, to scroll back to it after CalculateOffsets (if there is some)
				if (visibleItems.Count > 0) {
					firstitem = FirstVisibleItem;
					if (itemOffsets != null && firstitem.Key < itemOffsets.Count && firstitem.Value < itemOffsets[firstitem.Key].Count && itemSpaces[firstitem.Key][firstitem.Value] > 0.0f)
						firstitemoffset = (scrollPosition - itemOffsets[firstitem.Key][firstitem.Value]) / itemSpaces[firstitem.Key][firstitem.Value];
				}
				
				// update spaces
				CalculateOffsets();
				
				// scroll back to the first item
				if (itemOffsets != null && firstitem.Key >= 0 && firstitem.Key < itemOffsets.Count && firstitem.Value < itemOffsets[firstitem.Key].Count) {
					float itemoffset = itemOffsets[firstitem.Key][firstitem.Value];
					float sp = itemSpaces[firstitem.Key][firstitem.Value];
					scrollPosition = ClampPos(itemoffset + firstitemoffset * sp);
					float target = ClampPos(firstitemoffset > 0.5f ? itemoffset + sp : itemoffset);
					scrollSpeed = (target - scrollPosition) * scrollFriction;
					targetPosition = target;
					SaveReleaseState();
				}
			}
			int sections = SectionCount();
			// remove invalid elements
			List<int> headersToRemove = new List<int>();
			List<KeyValuePair<int, int>> itemsToRemove = new List<KeyValuePair<int, int>>();
			foreach (int sec in visibleHeaders.Keys) {
				if (sec >= sections) {
					headersToRemove.Add(sec);
					continue;
				}
				float space = headerSpaces[sec];
				float pos = HeaderPos(sec);
				if (pos + space <= 0.0f || pos >= mysize)
					headersToRemove.Add(sec);
			}
			foreach (var item in visibleItems.Keys) {
				if (item.Key >= itemOffsets.Count || item.Value >= itemOffsets[item.Key].Count) {
					itemsToRemove.Add(item);
					continue;
				}
				float space = itemSpaces[item.Key][item.Value];
				float pos = itemOffsets[item.Key][item.Value] - scrollPosition;
				if (pos + space <= 0.0f || pos >= mysize)
					itemsToRemove.Add(item);
			}
			RemoveHeadersAndItems(headersToRemove, itemsToRemove);
			
			// construct missing elements
			for (int s = 0; s < sections; s++) {
				float space = headerSpaces[s];
				float pos = HeaderPos(s);
				if (pos + space <= 0.0f) {
					continue;
				} else if (pos >= mysize) {
					break;
				}
				Control ctrl;
				// An existing slot is reused even if it holds null, so CreateHeader runs only once
				// per visible stretch.
				if (!visibleHeaders.TryGetValue(s, out ctrl)) {
					ctrl = CreateHeader(s);
					visibleHeaders[s] = ctrl;
				}
				if (ctrl != null) {
					ctrl.transform.parent = gameObject.transform;
					ctrl.gameObject.SetLayerRecursively(LayerMask.NameToLayer(clippingPanel.layerName));
					ctrl.gameObject.SetActive(true);
					// For axis 1 the position is set as a distance from the max side, for axis 0
					// from the min side, passed through WholePixel when useWholePixelDisplacement
					// is set.
					if (Dimension == 1) {
						ctrl.Anchor[Dimension] = Control.anchor.MAX_SIDE;
						ctrl.BorderMax[Dimension] = useWholePixelDisplacement ? WholePixel(pos) : pos;
						ctrl.DesignSize[Dimension] = space;
					} else {
						ctrl.Anchor[Dimension] = Control.anchor.MIN_SIDE;
						ctrl.BorderMin[Dimension] = useWholePixelDisplacement ? WholePixel(pos) : pos;
						ctrl.DesignSize[Dimension] = space;
					}
				}
			}
			// Items within 0.001 of either view edge count as outside, so a control is not created
			// for an item that only touches the boundary.
			const float visibleHalfEps = 0.001f;
			for (int s = 0; s < sections; s++) {
				for (int i = 0; i < itemSpaces[s].Count; i++) {
					float space = itemSpaces[s][i];
					float pos = itemOffsets[s][i] - scrollPosition;
					if (pos + space <= visibleHalfEps) {
						continue;
					} else if (pos >= mysize - visibleHalfEps) {
						// This break leaves only the current section's loop; later sections are
						// still scanned and skipped by position.
						break;
					}
					KeyValuePair<int, int> pair = new KeyValuePair<int, int>(s, i);
					Control ctrl;
					if (!visibleItems.TryGetValue(pair, out ctrl)) {
						ctrl = CreateItem(s, i);
						visibleItems[pair] = ctrl;
					}
					if (ctrl != null) {
						ctrl.transform.parent = gameObject.transform;
						ctrl.gameObject.SetLayerRecursively(LayerMask.NameToLayer(clippingPanel.layerName));
						ctrl.gameObject.SetActive(true);
						if (Dimension == 1) {
							ctrl.Anchor[Dimension] = Control.anchor.MAX_SIDE;
							ctrl.BorderMax[Dimension] = useWholePixelDisplacement ? WholePixel(pos) : pos;
							ctrl.DesignSize[Dimension] = space;
						} else {
							ctrl.Anchor[Dimension] = Control.anchor.MIN_SIDE;
							ctrl.BorderMin[Dimension] = useWholePixelDisplacement ? WholePixel(pos) : pos;
							ctrl.DesignSize[Dimension] = space;
						}
					}
				}
			}
			
		}
		
		/// <summary>
		/// Each listed control is deactivated and destroyed unless WillHeaderDestroy or
		/// WillItemDestroy returns false, which leaves the control to the subclass. The dictionary
		/// entry is removed either way, so the next layout asks the factory again.
		/// </summary>
		void RemoveHeadersAndItems(List<int> headersToRemove, List<KeyValuePair<int, int>> itemsToRemove) {
			for (int i = 0; i != headersToRemove.Count; i++) {
				int sec = headersToRemove[i];
				Control ctrl;
				if (visibleHeaders.TryGetValue(sec, out ctrl)) {
					if (ctrl != null) {
						ctrl.gameObject.SetActive(false);
						if (WillHeaderDestroy(ctrl, sec))
							UnityEngine.Object.Destroy(ctrl.gameObject);
					}
					visibleHeaders.Remove(sec);
				}
			}
			for (int i = 0; i != itemsToRemove.Count; i++) {
				KeyValuePair<int, int> pair = itemsToRemove[i];
				Control ctrl;
				if (visibleItems.TryGetValue(pair, out ctrl)) {
					if (ctrl != null) {
						ctrl.gameObject.SetActive(false);
						if (WillItemDestroy(ctrl, pair.Key, pair.Value))
							UnityEngine.Object.Destroy(ctrl.gameObject);
					}
					visibleItems.Remove(pair);
				}
			}
		}
		
		/// <summary>
		/// Lays sections out back to back as header then items, recording each start offset. Two
		/// sections with header 30 and items 50, 50 give header offsets 0 and 130, item offsets 30,
		/// 80 and 160, 210, and totalSpace 260.
		/// </summary>
		protected void CalculateOffsets() {
			int sections = SectionCount();
			totalSpace = 0.0f;
			headerSpaces.Clear();
			headerOffsets.Clear();
			itemSpaces.Clear();
			itemOffsets.Clear();
			for (int s = 0; s < sections; s++) {
				headerSpaces.Add(GetHeaderSpace(s));
				headerOffsets.Add(totalSpace);
				totalSpace += headerSpaces[s];
				int itemCount = ItemCount(s);
				itemSpaces.Add(new List<float>());
				itemOffsets.Add(new List<float>());
				for (int i = 0; i < itemCount; i++) {
					itemSpaces[s].Add(GetItemSpace(s, i));
					itemOffsets[s].Add(totalSpace);
					totalSpace += itemSpaces[s][i];
				}
			}
		}
		
		/// <summary>
		/// Pins the list at 0 when the content fits. Otherwise, while MouseManager is not scrolling
		/// this control, it runs the release animation and then clamps any leftover overscroll.
		/// </summary>
		public virtual void Update () {
			float ownsize = size[Dimension] / PixelScale;
			if (totalSpace <= ownsize) {
				scrollPosition = 0.0f;
				scrollSpeed = 0.0f;
				SaveReleaseState();
			}
			
			if (MouseManager.ScrolledControl != this) {
				float maxover = Mathf.Max(0.0f, totalSpace - ownsize);
				// if released
				if (releaseTime > 0) {
					// When overscrolled and the stored speed still points further out, the speed
					// is turned back toward the bound at twice the overshoot and the animation
					// restarts from the current position.
					if (scrollPosition < 0 || scrollPosition > maxover) {
						float outside = scrollPosition < 0 ? -scrollPosition : maxover - scrollPosition;
						float boundSpeed = outside * 2.0f;
						if (Mathf.Sign(scrollSpeed) * Mathf.Sign(boundSpeed) < 0) {
							scrollSpeed = boundSpeed;
							SaveReleaseState();
						}
					}
					// smooth move to target
					float time = Time.time - releaseTime;
					
					const float tau = 4.0f;				// time scale of deceleration
					const float epsTargetCathc = 1E-5f;	// how close to end (because of errors)
		
					const float maxInitialSpeed = 10.0f;
				
					// The remaining fraction decays as exp(−4t) until time k, then follows its
					// tangent line, so the move ends at a constant 40 units/s (tau ×
					// maxInitialSpeed). A 1000-unit move has k = ln(100)/4 ≈ 1.15 s, when 10 units
					// remain, and finishes 0.25 s later. Distances of 10 or less make k ≤ 0 and
					// use only the line.
					float multiplier = 1.0f;
					if (targetPosition != releasePosition) {
						float k = Mathf.Log(Mathf.Abs(targetPosition - releasePosition) / maxInitialSpeed) / tau;
						if (time > k) {
							float e = Mathf.Exp(-k * tau);
							float b = -tau * e;
							float d = b;
							float a = e - k * d;
							multiplier = d * time + a;
						} else {
							multiplier = Mathf.Exp(-time * tau);
						}
					}					
					float pos = (targetPosition - releasePosition) * multiplier;
					// Once the fraction reaches 1E−5 or less, including when the line has gone
					// negative, the position snaps to the target and releaseTime 0 ends the
					// animation.
					if (multiplier <= epsTargetCathc) {
						scrollSpeed = 0;
						scrollPosition = targetPosition;
						releaseTime = 0;
					} else {
						scrollPosition = targetPosition - pos;
					}
				} 
				if (releaseTime == 0) {
					if (scrollPosition < 0.0f || scrollPosition > maxover) {
						scrollPosition = Mathf.Clamp(scrollPosition, 0.0f, maxover);
						scrollSpeed = 0;
					}
				}
			}
		}
		
		public Control GetItem(int section, int index) {
			KeyValuePair<int, int> pair = new KeyValuePair<int, int>(section, index);
			Control ctrl;
			if (visibleItems.TryGetValue(pair, out ctrl)) {
				return ctrl;
			}
			return null;
		}
		
		/// <summary>
		/// Removes visible controls from the given point on: later sections entirely, the start
		/// section's header only when fromItem is 0, and its items at index ≥ fromItem.
		/// </summary>
		public void ResetContent(int fromSection, int fromItem) {
			List<int> headersToRemove = new List<int>();
			List<KeyValuePair<int, int>> itemsToRemove = new List<KeyValuePair<int, int>>();
			foreach (int sec in visibleHeaders.Keys) {
				if (sec > fromSection || sec == fromSection && fromItem == 0)
					headersToRemove.Add(sec);
			}
			foreach (var item in visibleItems.Keys) {
				if (item.Key > fromSection || item.Key == fromSection && item.Value >= fromItem)
					itemsToRemove.Add(item);
			}
			RemoveHeadersAndItems (headersToRemove, itemsToRemove);
			
			totalSpace = 0.0f; // this means that we will ask later (in Layout) for new spaces
		}
		
		public void SimpleResetContent() {
			totalSpace = 0.0f; // this means that we will ask later (in Layout) for new spaces
		}
		
		public void ResetContent() {
			ResetContent(0, 0);
		}
		
		/// <summary>
		/// Animated scrolling only sets the speed and target, and Update then moves scrollPosition
		/// from the saved release position; without animation the position jumps straight to the
		/// target.
		/// </summary>
		public void ScrollToPos(float newPos, bool animated) {
			if (totalSpace == 0.0f) { // first update
				// update spaces
				CalculateOffsets();
			}
			float truepos = ClampPos(newPos);
			if (animated) {
				float remainder = truepos - scrollPosition;
				scrollSpeed = remainder * scrollFriction;
			} else {
				scrollPosition = truepos;
				scrollSpeed = 0;
			}
			
			targetPosition = truepos;
			SaveReleaseState();
		}
		
		/// <summary>
		/// Scrolls so the item sits just after its section's stuck header; an out-of-range section
		/// or index scrolls to 0.
		/// </summary>
		public void ScrollToItem(int section, int index, bool animated) {
			if (totalSpace == 0.0f) { // first update
				// update spaces
				CalculateOffsets();
			}
			float newPos = 0f;
			if ( section < itemOffsets.Count && index < itemOffsets[section].Count )
				newPos = ClampPos( itemOffsets[section][index] - headerSpaces[section] );
			if (animated) {
				float remainder = newPos - scrollPosition;
				scrollSpeed = remainder * scrollFriction;
			} else {
				scrollPosition = newPos;
				scrollSpeed = 0;
			}
			targetPosition = newPos;
			SaveReleaseState();
		}
		/// <summary>
		/// With speed zeroed and the position clamped, the next OnClick is handled as a click
		/// rather than as a halt.
		/// </summary>
		public void StopScrolling() {
			scrollSpeed = 0.0f;
			scrollPosition = ClampPos(scrollPosition);
			SaveReleaseState();
		}
		
		public override void OnDisableImplEvrerel () {
			StopScrolling();
		}
		public float TotalSpace { get { return totalSpace; } }
		
		/// <summary>
		/// Smallest (section, index) among live item slots, ordered by section then index; an empty
		/// set returns (0, 0).
		/// </summary>
		public KeyValuePair<int, int> FirstVisibleItem {
			get {
				if (visibleItems.Count == 0)
					return new KeyValuePair<int, int>();
				var min = new KeyValuePair<int, int>(int.MaxValue, int.MaxValue);
				foreach (var item in visibleItems.Keys) {
					if (item.Key < min.Key || item.Key == min.Key && item.Value < min.Value) {
						min = item;
					}
				}
				return min;
			}
		}
	}
}
