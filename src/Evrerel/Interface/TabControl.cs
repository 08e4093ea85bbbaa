using System.Collections.Generic;

namespace Evrerel.Interface
{
	/// <summary>
	/// A row of check boxes of which exactly one is on. The first element added starts selected;
	/// a click (or a direct OnButtonClick call) selects its element and raises OnElementSelected.
	/// </summary>
	public class TabControl : Control
	{
		public delegate void OnSelectedDelegate(TabControl who, CheckBox sender);
		public OnSelectedDelegate OnElementSelected;

		private List<CheckBox> elements = new List<CheckBox>();
		private string selected;

		/// <summary>
		/// Name of the selected element. During OnElementSelected it still names the element
		/// selected before, while GetSelected already returns the new one.
		/// </summary>
		public string Selected
		{
			get { return selected; }
		}

		public virtual void Start()
		{
		}

		public void AddElement(CheckBox element)
		{
			elements.Add(element);
			element.OnButtonClick = ElementClicked;
			if (elements.Count == 1)
			{
				element.SetOn(true);
				selected = element.name;
			}
		}

		public CheckBox GetSelected()
		{
			return elements.Find(e => e.GetOn());
		}

		private void ElementClicked(Button sender)
		{
			// CheckBox.OnClick has already toggled the sender; a tab is never toggled off by a click.
			foreach (CheckBox element in elements)
				element.SetOn(element == sender);

			if (OnElementSelected != null)
				OnElementSelected(this, (CheckBox)sender);
			selected = sender.name;
		}
	}
}
