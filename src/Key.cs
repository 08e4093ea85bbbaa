/*
 * Draws one keyboard key from a sprite atlas laid out in rows of 11 letters, with the glow images
 * three rows below the plain ones. Each frame it eases its scale toward targetScale, and layout
 * fits both sprites to the cell.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Lib;

public class Key : Control {
	public static float scaleSpeed = 10;
	public static Vector2 step = new Vector2 (46, 42);
	public int row;
	public Evrerel.Interface.Sprite titleSprite;
	public Evrerel.Interface.Sprite glowSprite;
	public float targetScale = 1;
	private char _keyChar;
	private float currentScale = 1;
	
	public char title {
		get {
			return _keyChar;
		}
		
		set {
			if (_keyChar == value) {
				return;
			}
			_keyChar = value;
			// For example, 'M' is at position 12, which is column 1 and row 1: uv_left 46, uv_top
			// 42, and glow uv_top (3+1)*42=168.
			int charPosition = _keyChar - 'A';
			titleSprite.uv_left = (charPosition % 11) * step.x;
			titleSprite.uv_top = (charPosition / 11) * step.y;
			glowSprite.uv_left = (charPosition % 11) * step.x;
			glowSprite.uv_top = (3 + charPosition / 11) * step.y;
			titleSprite.UpdateMesh();
			glowSprite.UpdateMesh();
		}
	}
	
	void Start () {
		return;
	}
	
	void Update () {
		// The step grows with the gap but is at least 0.1 times speed and time, so the scale slows
		// near the target without stalling.
		MathEx.go_to (ref currentScale, targetScale, scaleSpeed * Time.deltaTime * Mathf.Max(0.1f, Mathf.Abs(currentScale - targetScale)));
		if (transform.localScale.x != currentScale) {
			transform.localScale = currentScale * Vector3.one;
		}
	}
	
	public override void OnLayout() {
		// Keeps the cell's aspect ratio: a 92x63 design gives ratios 2 and 1.5, so the sprite is
		// 69x63.
		float minStep = Mathf.Min(DesignSize.x / step.x, DesignSize.y / step.y);
		Vector2 s = new Vector2 (
			WholePixel (minStep * step.x),
			WholePixel (minStep * step.y)
			);
		titleSprite.DesignSize = s;
		glowSprite.DesignSize = s;
		titleSprite.Anchor = new anchor[] {anchor.CENTER, anchor.CENTER};
		glowSprite.Anchor = new anchor[] {anchor.CENTER, anchor.CENTER};
	}
}
