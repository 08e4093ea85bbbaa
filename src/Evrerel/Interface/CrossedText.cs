/*
 * Text with a diagonal strike line whose angle and length are recomputed from the measured text
 * width each time the text changes.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class CrossedText : Colored
	{
		private SpriteText _text;
		private Sprite _line;

		public CrossedText()
		{
		}

		public override void Awake()
		{
			base.Awake();
            _text = this.GetChild<SpriteText>("Text");
            _line = this.GetChild<Sprite>("Line");
		}

		public string Text
		{
			get
			{
				return _text.Text;
			}
			set
			{
				DesignSize.x = _text.GetTextWidthForCharacterSize(value, _text.BaseCharacterSize);
				// The angle is the atan of 1.2 times the character size over the width, and the
				// line length is the width over the cosine of that angle, which is the box
				// diagonal. A size of 10 and a width of 12 give 45 degrees and a length of about
				// 16.97.
				float a = Mathf.Atan(_text.BaseCharacterSize * 1.2f / DesignSize.x);
				_line.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, a * Mathf.Rad2Deg);
				_line.DesignSize.x = DesignSize.x / Mathf.Cos(a);
				_text.Text = value;
			}
		}

		public void SetCharacterSize(float chSize)
		{
			_text.BaseCharacterSize = chSize;
			// Reassigning the same text reruns the setter, so the line geometry follows the new
			// size.
			Text = _text.Text;
		}

		public override void OnLayout()
		{
			StoreUtils.ColorizeIfUpdated(this, _text);
			StoreUtils.ColorizeIfUpdated(this, _line);
		}
	}
}
