/*
 * Shows one character by pointing the sprite's UV window at that character's cell in a glyph
 * texture laid out like the rows of symbolsInTexture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;

public class SpriteGlyph : Sprite
{
	public enum GlyphState
	{
		Default,
		Selected,
		Fixed,
		Solved
	}

	private static List<string> symbolsInTexture = new List<string> {
		"abcdefghijklmnopqrstuvwxyz     я",
		"ABCDEFGHIJKLMNOPQRSTUVWXYZ     Я",
		"абвгдеёжзийклмнопрстуфхцчшщъыьэю",
		"АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮ",
		"0123456789-:;?!„”.,'¡¿          ",
		"áäàâæçéëèêíïîñóöôœúüùûÿ         ",
		"ÁÄÀÂÆÇÉËÈÊÍÏÎÑÓÖÔŒÚÜÙÛŸ         "
	};

	private char _text;

	public char text {
		get {
			return this._text;
		}
		set {
			this._text = value;
			// Column times uv_width and row times uv_height give the cell origin, e.g. 'c' is row
			// 0 column 2, so uv_left = 2 * uv_width and uv_top = 0.
			Vector2 cell = this.CalculatePosition (this._text);
			this.uv_top = cell.y * this.uv_height;
			this.uv_left = cell.x * this.uv_width;
			this.UpdateMesh ();
		}
	}

	private Vector2 CalculatePosition (char symbol)
	{
		for (int i = 0; i < SpriteGlyph.symbolsInTexture.Count; i++) {
			string row = SpriteGlyph.symbolsInTexture [i];
			int column = row.IndexOf (symbol);
			if (column != -1) {
				return new Vector2 (column, i);
			}
		}
		// Unknown characters are logged and drawn as the first space, found in row 0, so the
		// recursion ends there.
		Debug.LogError ("Symbol not found: " + symbol);
		return this.CalculatePosition (' ');
	}
}
