/*
 * Control that shows a label: Text reads and writes the SpriteText child named Text, found in
 * Awake.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class Bubble : Control
	{
		private SpriteText _text;

		public Bubble()
		{
		}

		public override void Awake()
		{
			base.Awake();
            _text = this.GetChild<SpriteText>("Text");
		}

		public string Text
		{
			get
			{
				return _text.Text;
			}
			set
			{
				_text.Text = value;
			}
		}
	}
}
