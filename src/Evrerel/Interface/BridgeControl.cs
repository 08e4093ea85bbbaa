/*
 * Passes every input event, enable/disable hook, focus loss and scroll query straight to the
 * destination Control, so input that reaches this control is handled by another one. The bridge
 * keeps no state of its own besides that reference.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Warning: do not use directly.
	/// </summary>
	public class BridgeControl : Control
	{
		/// <summary>
		/// Must be assigned before any event arrives, because every override uses it without a null
		/// check.
		/// </summary>
		public Control destination;
		
		public override void OnBegin(Vector2 pos)
		{
			destination.OnBegin(pos);
		}
		
		public override void OnEnd()
		{
			destination.OnEnd();
		}
		
		public override void OnEnableImplEvrerel()
		{
			destination.OnEnableImplEvrerel();
		}
		
		public override void OnDisableImplEvrerel()
		{
			destination.OnDisableImplEvrerel();
		}

		public override void OnClick(Vector2 pos)
		{
			destination.OnClick(pos);
		}
		
		public override void OnMove (Vector2 pos, Vector2 deltaPos)
		{
			destination.OnMove(pos, deltaPos);
		}
		
		public override void OnMoveRight (Vector2 pos, Vector2 deltaPos)
		{
			destination.OnMoveRight(pos, deltaPos);
		}
		
		public override void OnMove2 (Vector2[] pos, Vector2[] deltaPos)
		{
			destination.OnMove2(pos, deltaPos);
		}
		
		public override void OnSlide (Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
			destination.OnSlide(pos, deltaPos, deltaTime);
		}
		
		public override void OnSlide2 (Vector2[] pos, Vector2[] speed)
		{
			destination.OnSlide2(pos, speed);
		}
		
		public override void OnWheel (float wheel)
		{
			destination.OnWheel(wheel);
		}

		public override void OnLoseFocus()
		{
			destination.OnLoseFocus();
		}

		public override bool IsScrollable ()
		{
			return destination.IsScrollable();
		}
		
		/// <summary>
		/// Returns destination rather than this, so scrolling that starts on the bridge moves the
		/// destination control.
		/// </summary>
		public override Control ScrolledControl {
			get {
				return destination;
			}
		}
		
		public override bool ScrollMousePriority {
			get {
				return destination.ScrollMousePriority;
			}
		}
		
		public override float ClickLimit ()
		{
			return destination.ClickLimit();
		}
	}
}
