namespace Evrerel.Interface
{
	/// <summary>
	/// The view holding a SearchList. Opening a group tells the list's provider which group was
	/// opened and closes the view; it counts as closing until it is shown again.
	/// </summary>
	public class SearchView : Control
	{
		public SearchList list;

		private bool closing;

		public bool IsClosing
		{
			get { return closing; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			closing = false;
		}

		public void OpenGroup(int section, int index)
		{
			closing = true;
			list.searchProvider.SetCurrentGroup(list.tabIndex, section, index);
			SetActive(false);
		}
	}
}
