/*
 * Shows one quote of the current pack as a tile. The object's name is parsed as an index to find
 * the quote ID, and FixUpdate then shows the lock, plain, in-progress or solved picture. For
 * started or solved quotes it also shows the lead count and the time as mm:ss, and it sets a click
 * handler that opens the quote when unlocked. Init repeats Start's work so the tile can be
 * refreshed.
 */
using UnityEngine;
using Evrerel.Interface;
using Sprite = Evrerel.Interface.Sprite;

public class LevelIcon : Button {
	private int ID;
	public Sprite picture;
	public Sprite losspicture;
	public Sprite lockpicture;
	public Sprite winpicture;
	public SpriteText timeSprite;
	public SpriteText leadSprite;
	
	public override void Awake ()
	{
		base.Awake ();
		Utils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
	}
	
	void Start () {		
		// The object name must parse as an integer, or int.Parse throws.
		int index = int.Parse(gameObject.name);
		ID = DataManager.Instance.GetQuoteIDByIndex(GameManager.currentPack, index);
		FixUpdate();
	}

	public void Init()
	{
		int index = int.Parse(gameObject.name);
		ID = DataManager.Instance.GetQuoteIDByIndex(GameManager.currentPack, index);
		FixUpdate();
	}
	
	public void FixUpdate() {
		QuoteState state = WTQPlayer.Instance.GetQuoteState(ID);
		losspicture.SetActive(state == QuoteState.QuoteInProcess);
		// A not-started quote is locked unless HasPreviousSolved reports true for it.
		lockpicture.SetActive(state == QuoteState.QuoteNotStarted && !WTQPlayer.Instance.HasPreviousSolved(ID));
		winpicture.SetActive(state == QuoteState.QuoteGuessed);
		picture.SetActive(state == QuoteState.QuoteNotStarted && WTQPlayer.Instance.HasPreviousSolved(ID));
		
		timeSprite.gameObject.SetActive(state == QuoteState.QuoteInProcess || state == QuoteState.QuoteGuessed);
		leadSprite.gameObject.SetActive(state == QuoteState.QuoteInProcess || state == QuoteState.QuoteGuessed);

		if (leadSprite.gameObject.activeInHierarchy)
			leadSprite.Text = WTQPlayer.Instance.GetQuoteLeads(ID).ToString();
		if (timeSprite.gameObject.activeInHierarchy) {
			int time = (int)WTQPlayer.Instance.GetQuoteTime(ID);
			// Whole seconds split into two-digit minutes and seconds: 125 becomes "02:05".
			timeSprite.Text = (time/60).ToString("D2")+":"+(time%60).ToString("D2");
		}
		// Clearing the handler first keeps repeated FixUpdate calls from stacking handlers; an ID
		// of -1 leaves it null.
		OnButtonClick = null;
		if (ID != -1) {
			OnButtonClick = delegate( Button who ) {
				QuoteState curState = WTQPlayer.Instance.GetQuoteState(ID);
				// The state is read again at click time, so a tile that was built locked still
				// opens once it becomes available.
				if (WTQPlayer.Instance.HasPreviousSolved(ID)  || curState == QuoteState.QuoteInProcess || curState == QuoteState.QuoteGuessed) {
					OpenQuote(ID);
				}
			};
		}
	}
	
	private void OpenQuote(int ID) {
		// currentQuote is set before loading; Keyboard's tutorial lookup reads this value.
		GameManager.currentQuote = ID;
		GameManager.Instance.LoadQuoteToSinglePlayerGame(ID);
		FlurryAgent.Instance.logEvent("OpenLevel", new System.Collections.Generic.Dictionary<string, string>() {
			{"ID", ID.ToString()},
			{"solved", (WTQPlayer.Instance.GetQuoteState(ID) == QuoteState.QuoteGuessed).ToString()}
		});
		Interface.Tutorial.StartTutorial(GameManager.Instance.gameState.tutorialCommand);
		SoundManager.Instance.PlaySimpleButton();
		Interface.PushScreen(Interface.ViewState.GameScreen);
	}
}
