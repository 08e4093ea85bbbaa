/*
 * Declares the callbacks a control receives for pointer input: begin and end, clicks, single-point
 * and multi-point moves and slides, wheel, enabling, and focus loss.
 */
using UnityEngine;

namespace Evrerel.Interface {
	public interface IControl {
		void OnBegin(Vector2 pos);	
		void OnEnd();
		void OnEnableImplEvrerel();
		void OnDisableImplEvrerel();
		void OnClick(Vector2 pos);	
		void OnMove(Vector2 pos, Vector2 deltaPos);
		void OnMove2(Vector2[] pos, Vector2[] deltaPos);
		void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime);
		/// <summary>
		/// Unlike OnSlide, it takes per-point speeds rather than deltas, and no elapsed time.
		/// </summary>
		void OnSlide2(Vector2[] pos, Vector2[] speed);
		void OnWheel(float wheel);
        void OnLoseFocus();
    }
}
