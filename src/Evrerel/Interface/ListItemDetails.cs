namespace Evrerel.Interface
{
	/// <summary>
	/// The details button at the right of a list row; hidden while its CurrentType is None.
	/// </summary>
	public class ListItemDetails : Button
	{
		public enum ItemDetailsType
		{
			None,
			Group
		}

		public Button.OnClickDelegate OnDetailClick;

		public override void Awake()
		{
			base.Awake();
			mouseControl = true;
		}

		public ItemDetailsType CurrentType
		{
			set { SetActive(value != ItemDetailsType.None); }
		}

		public override void OnClick(UnityEngine.Vector2 pos)
		{
			base.OnClick(pos);
			if (OnDetailClick != null)
				OnDetailClick(this);
		}
	}
}
