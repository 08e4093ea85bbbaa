using System;
using System.Collections.Generic;

/// <summary>
/// Key rows of a keyboard layout code from GameManager.layout; row 0 is the top row. An unknown
/// code has no rows.
/// </summary>
public class KeyboardLayout
{
	List<string> rows = new List<string>();

	public KeyboardLayout(string code)
	{
		string letters = string.Empty;
		int[] widths = new int[0];
		switch (code) {
		case "en":
			letters = "QWERTYUIOPASDFGHJKLZXCVBNM";
			widths = new int[] { 10, 9, 7 };
			break;
		case "en_alph":
			letters = new string(new Alphabet("en").letters);
			widths = new int[] { 9, 9, 8 };
			break;
		case "ru":
			// Alphabet holds the Russian letters in ЙЦУКЕН order.
			letters = new string(new Alphabet("ru").letters);
			widths = new int[] { 12, 11, 9 };
			break;
		case "ru_alph":
			char[] ru = new Alphabet("ru").letters;
			Array.Sort(ru);
			letters = new string(ru);
			widths = new int[] { 11, 11, 10 };
			break;
		}
		int start = 0;
		foreach (int width in widths) {
			rows.Add(letters.Substring(start, width));
			start += width;
		}
	}

	public IEnumerable<char> glyphs()
	{
		return string.Concat(rows);
	}

	/// <summary>
	/// Column and row of a key; -1 and -1 for a letter not in the layout.
	/// </summary>
	public void keyPosition(char c, out int x, out int y)
	{
		for (y = 0; y < rows.Count; y++) {
			x = rows[y].IndexOf(c);
			if (x >= 0) return;
		}
		x = -1;
		y = -1;
	}

	public int rowWidth(int row)
	{
		return rows[row].Length;
	}

	public int maxWidth()
	{
		int res = 0;
		foreach (string row in rows) {
			res = Math.Max(res, row.Length);
		}
		return res;
	}

	public int maxHeight()
	{
		return rows.Count;
	}
}
