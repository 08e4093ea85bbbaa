namespace Evrerel.Interface
{
	/// <summary>
	/// A list row: a "title" and a "comment" text between an optional Left control (icon) and an
	/// optional Right control (details), with a "separator" child below. Left and Right are put
	/// under the row when set.
	/// </summary>
	public class ListItem : Control
	{
		private Control left, right;
		private SpriteText title, comment;
		private UnityEngine.Transform separator;

		public override void Awake()
		{
			base.Awake();
			title = this.GetChild<SpriteText>("title");
			comment = this.GetChild<SpriteText>("comment");
			separator = transform.Find("separator");
		}

		public Control Left
		{
			get { return left; }
			set { left = Attach(value); }
		}

		public Control Right
		{
			get { return right; }
			set { right = Attach(value); }
		}

		public string Text
		{
			set { title.Text = value; }
		}

		public string Comment
		{
			set { comment.Text = value; }
		}

		public string TextColorTag
		{
			get { return title.colorTag; }
			set { title.colorTag = value; }
		}

		public string CommentColorTag
		{
			get { return comment.colorTag; }
			set { comment.colorTag = value; }
		}

		public bool HasSeparator
		{
			set
			{
				if (separator != null)
					separator.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Keeps the texts clear of Left and Right while they are active.
		/// </summary>
		public void UpdateBorders()
		{
			float min = left != null && left.gameObject.activeSelf ? left.DesignSize.x : 0f;
			float max = right != null && right.gameObject.activeSelf ? right.DesignSize.x : 0f;
			title.BorderMin.x = comment.BorderMin.x = min;
			title.BorderMax.x = comment.BorderMax.x = max;
		}

		private Control Attach(Control control)
		{
			if (control != null)
				control.transform.parent = transform;
			return control;
		}
	}
}
