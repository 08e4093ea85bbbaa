/*
 * A store tab is a check box whose title is localized on Awake and whose width and character size
 * can be fitted to a given width. StoreTabbedHeader reads DesiredTabSize from each tab, calls
 * FitText on the widest one and pushes the result to every tab through CharacterSize. SetOn swaps
 * the title and top sprite between the "storeTabOn" and "storeTabOff" color tags and reapplies
 * styles below the tab.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class StoreTab : CheckBox
	{
		private string title;
		private SpriteText textObject;
		private Sprite9 topObject;

		private float MIN_CHARACTER_SIZE = 10.0f;
		private float MIN_TAB_WIDTH = 100.0f;
		private float _initialCharacterSize;

		public StoreTab()
		{
		}
		/// <summary>
		/// Reads the text object when it exists and falls back to the field; the setter writes
		/// both, so a title set before Awake is kept in the field.
		/// </summary>
		public string Title
		{
			get
			{
				if (textObject != null)
				{
					return textObject.Text;
				}
				return title;
			}
			set
			{
				if (textObject != null)
				{
					textObject.Text = value;
				}
				title = value;
			}
		}

		public override void Awake()
		{
			base.Awake();
			
			textObject = this.GetChild<SpriteText>("title");
			topObject = this.GetChild<Sprite9>("top");
			
			textObject.Text = Localization.Localize(Title, "store");
			// Recorded before any fitting, so FitText and DesiredTabSize always measure from the
			// prefab's size and repeated layouts don't compound the shrinking.
			_initialCharacterSize = textObject.BaseCharacterSize;			
		}

		public float CharacterSize
		{
			get
			{
				return textObject.BaseCharacterSize;
			}
			set
			{
				textObject.BaseCharacterSize = value;
			}
		}

		/// <summary>
		/// Steps the size down by 1 from the initial size until the title fits between the borders
		/// or the size is no longer above MIN_CHARACTER_SIZE. E.g. initial 14 with nothing fitting
		/// checks 14, 13, 12 and 11, then returns 10 unchecked; an initial size of 10 or less is
		/// returned as is.
		/// </summary>
		public float FitText(float maxWidth)
		{
			float goalTextWidth = maxWidth - textObject.BorderMax.x - textObject.BorderMin.x;
	
			float lowSize = _initialCharacterSize;
			while (lowSize > MIN_CHARACTER_SIZE)
			{
				if (textObject.GetTextWidthForCharacterSize(Title, lowSize) <= goalTextWidth)
					break;
				lowSize--;
			}
			return lowSize;
		}

		public override void SetOn(bool val)
		{
			base.SetOn(val);

			string styleTag = val ? "storeTabOn" : "storeTabOff";
			if (topObject != null)
			{
				// An off tab's top sprite gets a lower border of 4; the selected one gets 0.
				topObject.BorderMin.y = val ? 0 : 4;			
				topObject.colorTag = styleTag;
			}
			if(textObject != null)
				textObject.colorTag = styleTag;
			
			Utils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
		}

		public float tabSize
		{
			get
			{
				return selfSize.x;
			}
		}

		public float DesiredTabSize
		{
			get
			{
				// Title width at the initial size plus both borders, at least 100: text 60 with
				// borders 10 and 10 gives 80, so 100 is returned.
				return Mathf.Max(MIN_TAB_WIDTH, textObject.GetTextWidthForCharacterSize(Title, _initialCharacterSize) + textObject.BorderMax.x + textObject.BorderMin.x);
			}
		}

		Vector2 selfSize
		{
			get
			{
				Vector2 size = Vector2.zero;
	
				if (textObject != null)
				{
					size.x = textObject.GetTextWidth(textObject.Text) + textObject.BorderMax.x + textObject.BorderMin.x;
				}
	
				// Rounds to an integer, then to an even width: 37.4 becomes 37, then 38.
				if(textObject.roundPixel)
				{
					size.x = Mathf.RoundToInt(size.x);
					size.x += size.x % 2;
				}
	
				return new Vector2(size.x, DesignSize.y);
			}
		}

	}
}
