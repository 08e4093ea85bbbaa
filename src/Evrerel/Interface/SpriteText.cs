using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Text label. Nothing is drawn: the text is measured and DesignSize follows it (longest line
	/// by line count, in design units), so layout places it as it would be shown.
	/// </summary>
	public class SpriteText : Colored
	{
		/// <summary>
		/// Advance of one character as a share of the character size.
		/// </summary>
		const float Advance = 0.6f;

		/// <summary>
		/// Style key for the character size (styles.json, applied by Utils.ChangeStyleRecursively).
		/// </summary>
		public string characterSizeTag;
		public float baseCharacterSize = 20;
		string text = "";
		Vector2 expectedSize;

		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				Measure();
			}
		}

		public float BaseCharacterSize
		{
			get { return baseCharacterSize; }
			set
			{
				baseCharacterSize = value;
				Measure();
			}
		}

		/// <summary>
		/// The base size, shrunk so the text fits the expected box when one is set.
		/// </summary>
		float CharacterSize
		{
			get
			{
				float size = baseCharacterSize;
				float width = GetTextWidthForCharacterSize(text, size);
				if (expectedSize.x > 0 && width > expectedSize.x)
					size *= expectedSize.x / width;
				int lines = LineCount;
				if (expectedSize.y > 0 && lines * size > expectedSize.y)
					size = expectedSize.y / lines;
				return size;
			}
		}

		int LineCount
		{
			get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length; }
		}

		public float GetTextWidthForCharacterSize(string s, float size)
		{
			int longest = 0;
			if (s != null)
				foreach (var line in s.Split('\n'))
					longest = Mathf.Max(longest, line.Length);
			return longest * Advance * size;
		}

		public float GetTextWidth(string s)
		{
			return GetTextWidthForCharacterSize(s, CharacterSize);
		}

		/// <summary>
		/// The box, in design units, that the text must fit; its character size shrinks to fit.
		/// </summary>
		public void SetExpectedWidthAndHeight(float w, float h)
		{
			expectedSize = new Vector2(w, h);
			Measure();
		}

		void Measure()
		{
			float size = CharacterSize;
			DesignSize = new Vector2(GetTextWidthForCharacterSize(text, size), LineCount * size);
		}

		public override void OnLayout()
		{
			finalColor = color;
			finalColor.a *= FinalAlpha;
		}
	}
}
