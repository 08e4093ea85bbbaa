/*
 * Builds a reusable selection screen. Awake creates a back button, a title and a full-size
 * PageScroller as children, then hides the screen. FixUpdate then wires the scroller to this
 * screen's pageResource and itemsCount and sets the title. The on-screen back button and the
 * hardware back key both play the button sound and pop the screen: the first goes through
 * BackScreenFunction, the second pops directly.
 */
using System;
using UnityEngine;
using Evrerel.Interface;

public class SelectScreen : Control
{
	public delegate void BackScreenFunctionDelegate ();
	/// <summary>
	/// Invoked by the back button at click time; Awake appends a PopScreen handler, so handlers
	/// added later run alongside it.
	/// </summary>
	public SelectScreen.BackScreenFunctionDelegate BackScreenFunction;
	private PageScroller _pageScroller;
	private Button _backButton;
	private SpriteText title;
	public string pageResource;
	protected int itemsCount;

	public SelectScreen ()
	{
	}

	public override void Awake ()
	{
		base.Awake ();
		GameObject backButtonObject = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/BackButton")) as GameObject;
		this._backButton = backButtonObject.GetComponent<Button> ();
		this._backButton.gameObject.transform.parent = base.transform;
		WTQUtils.SetButtonTitle (this._backButton, "BACK");
		this._backButton.OnButtonClick = delegate(Button who) {
			SoundManager.Instance.PlaySimpleButton ();
			this.BackScreenFunction ();
		};
		GameObject titleTemplate = WTQUtils.CreateTemplate ("Title");
		this.title = (UnityEngine.Object.Instantiate (titleTemplate) as GameObject).GetComponent<SpriteText> ();
		this.title.gameObject.transform.parent = base.transform;
		// Added after the click lambda is assigned, which works because the lambda reads
		// BackScreenFunction only when clicked.
		this.BackScreenFunction += delegate {
			Interface.PopScreen ();
		};
		GameObject pageScrollerObject = new GameObject ();
		this._pageScroller = pageScrollerObject.AddComponent<PageScroller> ();
		this._pageScroller.Anchor = new anchor[] {
			anchor.BOTH_SIDE,
			anchor.BOTH_SIDE
		};
		this._pageScroller.transform.parent = base.transform;
		this._pageScroller.name = "PageScroller";
		base.SetActive (false);
	}

	public void FixUpdate (string titleText)
	{
		if (this._pageScroller != null) {
			// The lambdas read the fields on each call, so later changes to pageResource or
			// itemsCount are seen without rewiring; Init runs only after both getters are set.
			this._pageScroller.GetPageResource = (() => this.pageResource);
			this._pageScroller.GetItemsCount = (() => this.itemsCount);
			this._pageScroller.Init ();
		}
		this.title.Text = titleText;
	}

	public void SetCurrentPage (int index)
	{
		this._pageScroller.CurrentPage = index;
	}

	public override void OnEnableImplEvrerel ()
	{
		HardwareInputManager.BackPressed += this.BackHandler;
	}

	public override void OnDisableImplEvrerel ()
	{
		HardwareInputManager.BackPressed -= this.BackHandler;
	}

	private void BackHandler ()
	{
		SoundManager.Instance.PlaySimpleButton ();
		Interface.PopScreen ();
	}
}
