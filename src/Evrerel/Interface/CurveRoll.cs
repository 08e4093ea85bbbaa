/*
 * Lays out a scrolling row of items along a curve that subclasses supply by overriding CreateItem,
 * CurveOffset and CurveSize; the roll creates, places and destroys items by index as
 * scrollPosition changes. Screen positions are mapped onto the curve by NearestProgress, and drags
 * turn a change in that progress into a change of scrollPosition counted in items. After a
 * release, Update eases scrollPosition along an exponential decay from the state saved by
 * SaveReleaseState, and OnLayout then rebuilds visibleItems for the new position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evrerel.Interface {
    public class CurveRoll : Control, ICurveRoll {

        /// <summary>
        /// Decay rate per second of the release speed; a release at speed v travels v /
        /// scrollFriction items before stopping, which TargetPos, OnSlide and ScrollToItem rely on.
        /// </summary>
        private const float scrollFriction = 5f;

        /// <summary>
        /// Scroll offset in items: the item at index i has its center at curve progress (i + 0.5 -
        /// scrollPosition) / VisibleCount.
        /// </summary>
        public float scrollPosition;
        private float scrollSpeed;
        private float releasePosition;
        private float releaseSpeed;
        /// <summary>
        /// Seconds since the last release, or -1 while nothing is coasting; Update animates only
        /// while it is 0 or more.
        /// </summary>
        private float scrollTime = -1f;

        /// <summary>
        /// Items currently laid out, keyed by index; a null value records that CreateItem returned
        /// null, so it is not asked again while that index stays visible.
        /// </summary>
        private Dictionary<int, Control> visibleItems = new Dictionary<int, Control>();

		public int VisibleCount = 5;
		public float ColliderMargin = 20;

        public virtual Control CreateItem(int index) {
            return null;
        }

        public virtual bool WillItemDestroy(Control ctrl, int index) {
            return true;
        }

        public virtual void OnItemClick(int index) {
            // do nothing.
        }

        public virtual Vector2 CurveOffset(float progress) {
            return Vector2.zero;
        }

        public virtual Vector2 CurveSize(float progress) {
			return Vector2.zero;
		}

		/// <summary>
		/// Searches from coarse to fine for the progress whose curve point lies nearest a screen
		/// position: the first pass samples -0.5 to 1.5 in steps of 0.1, and each later pass
		/// searches one previous step either side at ten times finer. It stops once a step covers
		/// less than one pixel of the control's diagonal, or after five passes.
		/// </summary>
		public float NearestProgress(Vector2 pos) {

			// Shifts screen coordinates so the origin is the screen center, matching the frame
			// that position uses.
			Vector2 relCenter = pos - new Vector2(Screen.width, Screen.height) / 2;

			float dis = size.magnitude;
			float precise = 0.5f;
			float minDist = float.PositiveInfinity;

			for (int i = 0; i < 5; ++i) {
				float step = Mathf.Pow(10.0f, -i-1);
				float start = Mathf.Clamp(precise-Mathf.Pow(10, -i), -0.5f, 1.5f);
				float end = Mathf.Clamp(precise+Mathf.Pow(10, -i), -0.5f, 1.5f);
				for (float p = start; p <= end; p+=step) {
					// Curve offsets are measured from the control's corner at position - size/2,
					// in design units scaled by PixelScale.
					Vector2 itemPos = CurveOffset(p)*PixelScale + position - size/2;
					float distSqr = (itemPos - relCenter).sqrMagnitude;
					if (distSqr < minDist) {
						minDist = distSqr;
						precise = p;
					}
				}
				if (dis*step < 1) break;
			}

			return precise;
		}

		public float DistanceToCurve(Vector2 pos) {

			float p = NearestProgress(pos);

			Vector2 offset = CurveOffset(p) * PixelScale;
			Vector2 center = position - size / 2;
			Vector2 itemSize = CurveSize(p) * PixelScale;
			Vector2 relCenter = pos - new Vector2(Screen.width, Screen.height) / 2;

			// Subtracting half the item diagonal makes the result zero near the item's outline and
			// negative inside it.
			float dis  = (offset + center - relCenter).magnitude - itemSize.magnitude/2;
			return dis;
		}

		private int FindClosestVisibleIndex(Vector2 pos) {

			Vector2 relCenter = pos - new Vector2(Screen.width, Screen.height)/2;
			// Stays 0 when no non-null item exists; OnClick re-checks the index so this fallback
			// does not trigger a click.
			int res = 0;
			float minDist = float.PositiveInfinity;
			foreach (int index in visibleItems.Keys) {
				var ctrl = visibleItems[index];
				// Places the factory left empty are stored as null and cannot be clicked.
				if (ctrl == null)
					continue;

				float dist = (ctrl.get_position() - relCenter).sqrMagnitude;
				if (dist < minDist) {
					minDist = dist;
					res = index;
				}
			}

			return res;
		}

        public override void OnClick(Vector2 pos) {
            int index = FindClosestVisibleIndex(pos);
			if (visibleItems.ContainsKey(index) && visibleItems[index] != null) { 
				OnItemClick(index);
			}
        }

		/// <summary>
		/// Snapshots position and speed as the start of a coast and restarts its clock; Update
		/// derives the whole motion from these three values.
		/// </summary>
		private void SaveReleaseState() {
            releasePosition = scrollPosition;
            releaseSpeed = scrollSpeed;
            scrollTime = 0;
        }

        public override void OnMove(Vector2 pos, Vector2 deltaPos) {
			float lastPos = NearestProgress(pos - deltaPos);
            float curPos = NearestProgress(pos);
            // Progress converts to items through VisibleCount: dragging from progress 0.6 to 0.4
            // gives 0.2 * 5 = 1, advancing scrollPosition by one item.
            float deltaIndex = (lastPos - curPos) * VisibleCount;
            scrollPosition += deltaIndex;
            // Keeps the previous speed when the pointer did not move, so a one-frame pause does
            // not zero the release speed.
            if (deltaIndex != 0 && Time.deltaTime != 0)
                scrollSpeed = deltaIndex / Time.deltaTime;

            SaveReleaseState();
        }

		/// <summary>
		/// Gives where a coast at the current speed would end, rounded to the nearest whole item:
		/// position 2.3 with speed 5 gives 2.3 + 1 = 3.3, which rounds to 3.
		/// </summary>
		private float TargetPos() {
			float target = scrollPosition + scrollSpeed / scrollFriction;
			return Mathf.Floor(target + 0.5f);
		}

        public override void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime) {
            float lastPos = NearestProgress(pos - deltaPos);
            float curPos = NearestProgress(pos);
            if (lastPos != curPos && deltaTime != 0)
                scrollSpeed = (lastPos - curPos) * VisibleCount / deltaTime;
			// Replaces the speed so the coast lands exactly on TargetPos: continuing the example,
			// (3 - 2.3) * 5 = 3.5, and 2.3 + 3.5 / 5 = 3.
			scrollSpeed = (TargetPos() - scrollPosition) * scrollFriction;
            SaveReleaseState();
        }

        public override bool IsScrollable() {
            return true;
        }

        public override void OnLayout() {
            // show/hide item
            int first = (int)System.Math.Floor(scrollPosition);
            // Half an item of margin in progress units; with VisibleCount 5 an item stays while
            // its progress is above -0.1 and below 1.1, so scrollPosition 2.0 shows indices 2 to 6
            // and 2.5 shows 2 to 7.
            var threshold = 0.5f / VisibleCount;
			float left = -threshold;
			float right = 1 + threshold;
            // Covers VisibleCount + 1 indices from floor(scrollPosition), enough for the extra
            // partly visible item at a fractional position.
            for(int i = first; i <= first + VisibleCount; ++i) {
                float progress = (i + 0.5f - scrollPosition) / VisibleCount;
                if(progress <= left || progress >= right) continue;

                if(!visibleItems.ContainsKey(i)) {
                    visibleItems[i] = CreateItem(i);

                    if(visibleItems[i] != null) {
                        visibleItems[i].transform.parent = gameObject.transform;
                        Utils.SetLayerRecursively(visibleItems[i].gameObject, gameObject.layer);
                    }
                }

                if(visibleItems[i] != null) {
                    // Anchors and size are reset on every pass so the item follows the curve:
                    // CurveSize sets its size and BorderMin centers it on CurveOffset.
                    visibleItems[i].Anchor = new Control.anchor[2];
                    visibleItems[i].DesignSize = CurveSize(progress);

                    var itemSize = visibleItems[i].get_expected_size(this, true);
                    visibleItems[i].BorderMin = CurveOffset(progress) - itemSize / 2;

                    var item = visibleItems[i] as ICurveRollItem;

                    if(item != null) {
                        item.VisualProgressDidChanged(progress);
                    }
                }
            }

            // Indices are collected first because removing entries while enumerating the
            // dictionary's keys would throw.
            var removeList = new List<int>();
            // remove invisible item
            foreach(var index in visibleItems.Keys) {
				float progress = (index + 0.5f - scrollPosition) / VisibleCount;
                if (progress <= left || progress >= right) {
                    removeList.Add(index);
                    continue;
                }
            }
            
            for(int i = 0; i != removeList.Count; ++i) {
                var index = removeList[i];
                if(visibleItems.ContainsKey(index)) {
                    // When WillItemDestroy returns false, the item is only dropped from the map
                    // and its GameObject is left to the subclass.
                    if(visibleItems[index] != null && WillItemDestroy(visibleItems[index], index)) {
                        Object.Destroy(visibleItems[index].gameObject);
                    }
                    visibleItems.Remove(index);
                }
            }

            return;
        }

        public virtual void Update() {
            // Coasts only while this roll is not the control being scrolled and a release has
            // armed scrollTime.
            if (MouseManager.ScrolledControl != this && scrollTime >= 0) {
                // Caps the time step at 0.025 s per frame, so a long frame slows the coast instead
                // of making it jump.
                scrollTime += Mathf.Min(Time.deltaTime, 0.025f);
                scrollSpeed = releaseSpeed * Mathf.Exp(-scrollFriction * scrollTime);
                
                // Approximate item length in design units, at least 1 / VisibleCount; the coast
                // ends once speed times this length drops below 0.5, snapping to the exact end
                // point releasePosition + releaseSpeed / scrollFriction.
                var itemSize = Mathf.Max(1, (size.x + size.y) / PixelScale) / VisibleCount;
                if (Mathf.Abs(scrollSpeed) * itemSize < 0.5f) {
                    scrollSpeed = 0;
                    scrollPosition = releasePosition + releaseSpeed / scrollFriction;
                    scrollTime = -1;
                }
                else {
                    // The closed-form integral of the decaying speed, so the position does not
                    // depend on summing per-frame steps.
                    scrollPosition = releasePosition + releaseSpeed / scrollFriction * (1 - Mathf.Exp(-scrollFriction * scrollTime));
                }
            }
        }

        public Control GetItem(int index) {
            if (visibleItems.ContainsKey(index))
                return visibleItems[index];
            return null;
        }

        /// <summary>
        /// Destroys and forgets every item; the next OnLayout rebuilds them through CreateItem.
        /// </summary>
        public void ResetContent() {
            foreach(var index in visibleItems.Keys) {
                if(visibleItems[index] != null && WillItemDestroy(visibleItems[index], index)) {
                    Object.Destroy(visibleItems[index].gameObject);
                }
            }
            visibleItems.Clear();
        }

        /// <summary>
        /// An animated scroll sets the speed to distance * scrollFriction so the coast ends exactly
        /// on index; otherwise the jump is immediate, and Update ends the zero-speed coast on its
        /// first frame.
        /// </summary>
        public void ScrollToItem(int index, bool animated) {
            if(animated) {
                float dis = index - scrollPosition;

                scrollSpeed = dis * scrollFriction;
            } else {
                scrollPosition = index;
                scrollSpeed = 0;
            }
            SaveReleaseState();
        }

        /// <summary>
        /// Jumps to the whole item where the current coast would have landed instead of stopping
        /// between items.
        /// </summary>
        public void StopScrolling() {
            scrollSpeed = 0;
            scrollPosition = TargetPos();
            SaveReleaseState();
        }

        protected override void OnDisable() {
            base.OnDisable();
            StopScrolling();
        }

        /// <summary>
        /// A hit needs both the enlarged bounds and a point within ColliderMargin screen units of
        /// the item outline at the nearest curve point.
        /// </summary>
        public override bool HitTest(Vector2 pos) {
            return InRect(position, size + Vector2.one*ColliderMargin*PixelScale, pos) && 
                DistanceToCurve(pos) < ColliderMargin*PixelScale;
        }
    }
}
