/*
 * Builds a grid of key controls from a layout code, sets their size and position in rows centred
 * across the control, and tracks which key the pointer is nearest. Touch begin and move pick the
 * closest key within a distance set by the key diagonal. A release within one second sends that
 * key to GameManager as a press, while holding past hoverTimeLimit calls FixUnfix once. Update
 * accumulates hover time and repaints, so the hovered key's colour blends toward the opposite
 * state. setLayout must run before OnLayout, which does nothing while no layout exists, and an
 * active tutorial can limit hovering to the one key it names.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;

public class Keyboard : Control
{
	/// <summary>
	/// Maps each glyph to its key control; it stays null until setLayout first runs, which is why
	/// Repaint checks for null.
	/// </summary>
	public Dictionary<char, Key> keys;
	private KeyboardLayout layout;
	public float hoverTimeLimit = 1.5f;
	public float m_buttonWidth = 30;
	public float m_buttonHeight = 30;
	/// <summary>
	/// The setter pushes the new width into every key's DesignSize, so keys must already exist when
	/// it is assigned.
	/// </summary>
	public float buttonWidth { 
		get { return m_buttonWidth; }
		set { 
			m_buttonWidth = value;
			foreach(Control control in keys.Values) {
				control.DesignSize.x = m_buttonWidth;
			}
		}
	}
	public float buttonHeight { 
		get { return m_buttonHeight; }
		set { 
			m_buttonHeight = value;
			foreach(Control control in keys.Values) {
				control.DesignSize.y = m_buttonHeight;
			}
		}
	}
	public float m_width;       
	public float m_height;        
	public float maxSpaceX;
	public float maxSpaceY;
	
	// Hover
	private char hoverkey = '0';    // no hover
	private float hovertime = 0;
	private bool hoverStateChanged = false;
	
	// visibility
	float _keyboardVisibility = 0;
	
	void Start () {
	}
	
	/** true if the control can receive scrolls */
	public override bool IsScrollable() {
		return true;
	}

	public override void OnBegin (Vector2 pos)
	{
		Application.targetFrameRate = 40;
		CheckHover(pos);
	}
	
	public override void OnMove (Vector2 pos, Vector2 deltaPos)
	{
		CheckHover(pos);
	}

	public void CheckHover(Vector2 pos) {
		// Shifts the pointer into coordinates relative to the screen centre, the frame in which
		// key positions are compared here.
		Vector2 newPos = pos - new Vector2(Screen.width, Screen.height)/2;
		float minDist = float.MaxValue;
		char minD = '0';
		// Half the key diagonal in pixels: a 30 by 30 key at PixelScale 1 gives about 21.2, so
		// only keys within about 31.8 pixels can be picked.
		float radius = PixelScale*Mathf.Sqrt(m_buttonWidth*m_buttonWidth+m_buttonHeight*m_buttonHeight)/2;
		foreach(char key in keys.Keys) {
			float dist = (keys[key].get_position() - newPos).magnitude;
			if (dist < minDist && dist < 1.5f * radius) {
				minD = key;
				minDist = dist;
			}
		}
		// Resets only when the nearest key changes, so hovertime keeps growing while the pointer
		// stays over the same key.
		if (minD != hoverkey) ResetHover(minD);
	}
	
	public override void OnEnd ()
	{
		Application.targetFrameRate = 40;
		// This counts as a click only if the hold did not already trigger FixUnfix and lasted
		// under one second, whatever hoverTimeLimit is.
		if (hoverkey != '0' && !hoverStateChanged && hovertime < 1) { // click
			GameManager.Instance.keyPressed(hoverkey);
		} 
		if (hoverkey != '0') {
			keys[hoverkey].transform.localScale = Vector3.one;
			ResetHover ('0');
		}
		Repaint();
	}
	
	public override void OnLoseFocus ()
	{
		Application.targetFrameRate = 40;
		ResetHover('0');
	}
	
	private void ResetHover(char newHover) {
		// When the current quote has a tutorial that names an object, any key whose upper-case
		// name plus "_key" differs is treated as no hover; with "A_key" named, hovering 'b' yields
		// none.
		Tutorial tutorial = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
		if (tutorial != null) {
			if (tutorial.GetObjectName() != null
			&& tutorial.GetObjectName() != (char.ToUpper(newHover)+"_key")) newHover = '0';
		}
		// The previous key shrinks back to scale 1 and the new one grows to 1.5.
		if (hoverkey != '0') keys[hoverkey].targetScale = 1;
		hoverkey = newHover;
		hovertime = 0;
		hoverStateChanged = false;
		if (hoverkey != '0') keys[hoverkey].targetScale = 1.5f;
	}
	
	public void UpdateAlpha(float visibility) {
		_keyboardVisibility = visibility;		
	}
	
	/// <summary>
	/// Replaces all keys; old ones are destroyed immediately, and each new key is named glyph plus
	/// "_key", which is the form the tutorial check in ResetHover compares.
	/// </summary>
	public void setLayout(string layoutcode) {
		layout = new KeyboardLayout(layoutcode);
		if (keys != null) {
			foreach(Control key in keys.Values) {
				DestroyImmediate(key.gameObject);
			}
			keys.Clear();
		}
		else keys = new Dictionary<char, Key>();
		foreach(char glyph in layout.glyphs()) {
			keys[glyph] = (Instantiate(WTQUtils.CreateTemplate("Key")) as GameObject).GetComponent<Key>();
			keys[glyph].name = glyph+"_key";
			keys[glyph].title = glyph;
			keys[glyph].transform.parent = transform; // add child
			keys[glyph].DesignSize = new Vector2(buttonWidth, buttonHeight);
		}
	}

	/// <summary>
	/// Once the hold passes hoverTimeLimit, FixUnfix fires a single time per hover because of the
	/// hoverStateChanged latch; every other frame repaints to advance the colour blend.
	/// </summary>
	void Update () {
		if (hoverkey != '0') {
			hovertime += Time.deltaTime;
			if (hovertime > hoverTimeLimit && !hoverStateChanged) {
				hoverStateChanged = true;
				GameManager.Instance.FixUnfix(hoverkey);
			}
			else Repaint ();
		}
	}
	
	public void Repaint(char glyph) {
		Color color;
		switch (GameManager.Instance.glyphState(glyph)) {
			case Glyph.GlyphState.Default :
				color = WTQUtils.defaultKeyColor;
				if (glyph == hoverkey && !hoverStateChanged) {
					// Blend weight rises linearly with hold time: 0.75 s of a 1.5 s limit gives t
					// = 0.5, an even mix of the two colours.
					float t = Mathf.Clamp01(hovertime/hoverTimeLimit);
					color = t*WTQUtils.fixedKeyColor + (1-t)*color;
				}
				keys[glyph].GetComponent<Key>().titleSprite.color = color;
				keys[glyph].GetComponent<Key>().glowSprite.color = WTQUtils.defaultKeyGlow;
				break;
			case Glyph.GlyphState.Selected :
				color = WTQUtils.selectedKeyColor;
				if (glyph == hoverkey && !hoverStateChanged) {
					float t = Mathf.Clamp01(hovertime/hoverTimeLimit);
					color = t*WTQUtils.fixedKeyColor + (1-t)*color;
				}
				keys[glyph].GetComponent<Key>().titleSprite.color = color;
				keys[glyph].GetComponent<Key>().glowSprite.color = WTQUtils.defaultKeyGlow;
				break;
			case Glyph.GlyphState.Fixed :
				color = WTQUtils.fixedKeyColor;
				if (glyph == hoverkey && !hoverStateChanged) {
					float t = Mathf.Clamp01(hovertime/hoverTimeLimit);
					color = t*WTQUtils.defaultKeyColor + (1-t)*color;
				}
				keys[glyph].GetComponent<Key>().titleSprite.color = color;
				keys[glyph].GetComponent<Key>().glowSprite.color = WTQUtils.fixedKeyGlow;
				break;
			// Solved keys ignore hover and always show the fixed colour with the solved glow.
			case Glyph.GlyphState.Solved :
				color = WTQUtils.fixedKeyColor;
				keys[glyph].GetComponent<Key>().titleSprite.color = color;
				keys[glyph].GetComponent<Key>().glowSprite.color = WTQUtils.solvedKeyGlow;
				break;
		}
	}
	
	public void Repaint() {
		if (keys == null) return;
		foreach(char glyph in keys.Keys) {
			Repaint(glyph);
		}
	}

	public override void OnLayout ()
	{
		if (layout == null) return;
		int width = layout.maxWidth();
		int height = layout.maxHeight();
		// Key pitch takes 80% of the screen width over the widest row and 40% of the height over
		// the row count; 800 pixels at PixelScale 1 with 10 columns gives 64.
		float spaceX = 0.8f*(Screen.width/PixelScale)/width;
		float spaceY = 0.4f*(Screen.height/PixelScale)/height;
		buttonWidth = WholePixel(spaceX);
		buttonHeight = WholePixel(spaceY);
		foreach(char glyph in keys.Keys) {
			int xPos, yPos;
			float x, y;
			layout.keyPosition(glyph, out xPos, out yPos);
			// Centres each row within the control and steps by the pitch; y counts from the last
			// row, so row 0 ends up with the largest offset.
			x = (get_size(true).x - layout.rowWidth(yPos)*spaceX)/2+xPos*spaceX;
			y = (height-yPos-1)*spaceY;
			keys[glyph].BorderMin = new Vector2(WholePixel(x), WholePixel(y));
			keys[glyph].gameObject.GetComponent<Key>().row = yPos;
			// Rows fade in one after another: at visibility 0.5, row 0 has alpha 1, row 1 has 0.5
			// and row 2 has 0.
			keys[glyph].alpha = Mathf.Clamp01(2*(_keyboardVisibility - 0.25f*yPos));
}
		// The control's height is set to fit every row at the chosen pitch.
		DesignSize.y = height*spaceY;
		Repaint();
	}
}
