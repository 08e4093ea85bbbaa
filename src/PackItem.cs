/*
 * Shows one pack as a tile. The object name is parsed as an index to get the pack ID, and -1 hides
 * the tile. FixUpdate shows either the solved count or guessed/total, colours the title and shows
 * a price with a coin for packs not yet available, making a pack free if it already has progress.
 * The click handler opens an available pack, adds a free one, or asks for confirmation before
 * adding and opening a paid one.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;
using Sprite = Evrerel.Interface.Sprite;

public class PackItem : Button
{
	public int ID;
	public SpriteText guessed;
	public SpriteText price;
	public SpriteText title;
	public Sprite solvedMark, coin;
	
	void Awake() {
		base.Awake ();
		Utils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
	}
	
	void Start () {		
		int index = int.Parse(gameObject.name);
		ID = DataManager.Instance.GetPackIDByIndex(index);
		FixUpdate();
	}

	public void Init()
	{
		int index = int.Parse(gameObject.name);
		ID = DataManager.Instance.GetPackIDByIndex(index);
		FixUpdate();
	}
	
	public void FixUpdate() {
		// An ID of -1 deactivates the tile and skips all further setup.
		gameObject.SetActive(ID != -1);
		Button packbutton = gameObject.GetComponent<Button>();
		if (ID != -1) {
			title.Text = DataManager.Instance.GetPackTitle(ID);
			List<int> quoteIDs = DataManager.Instance.PackQuoteIDs(ID);
			int count = quoteIDs.Count;
			int guessedcount = WTQPlayer.Instance.GetSolvedCount(quoteIDs);
			// A pack counts as solved when every quote is guessed, which includes a pack with no
			// quotes.
			if (guessedcount == count) {
				guessed.Text = count.ToString();
				title.color = guessed.color = Styles.Instance.ColorByKey("colorSolvedPackTitle");
				solvedMark.SetActive(true);
			}
			else {
				guessed.Text = guessedcount+"/"+count;
				solvedMark.SetActive(false);
				title.color = guessed.color = Styles.Instance.ColorByKey("colorPackTitle");
			}
			// A single space keeps the price text non-empty when no price is shown.
			price.Text = " ";
			// Any progress in a pack that is not yet owned grants it for free.
			if (!WTQPlayer.Instance.availablePacks.Contains(ID) && guessedcount!=0) {
				WTQPlayer.Instance.AddPackForFree(ID);
			}
			if (!WTQPlayer.Instance.availablePacks.Contains(ID) && DataManager.Instance.GetPackPrice(ID) != 0) {
				price.Text = DataManager.Instance.GetPackPrice(ID).ToString();
				coin.SetActive(true);
			}
			else
				coin.SetActive(false);
			packbutton.OnButtonClick = delegate( Button who ) {
				if (WTQPlayer.Instance.availablePacks.Contains(ID)) {
					OpenPack(ID);
				}
				else {
					// A price of 0 adds the pack without a dialog; the availability check below
					// then opens it.
					if (DataManager.Instance.GetPackPrice(ID) == 0)
						WTQPlayer.Instance.AddPack(ID);
					else {
						string message = Localization.Localize("GET_PACK_MESSAGE"); 
						// The localised message's %PACKNAME% and %PACKPRICE% placeholders are
						// filled in for this pack.
						message = message.Replace("%PACKNAME%", DataManager.Instance.GetPackTitle(ID));
						message = message.Replace("%PACKPRICE%", DataManager.Instance.GetPackPrice(ID).ToString());
						Interface.ShowDialog(
							message,
							delegate {
								WTQPlayer.Instance.AddPack(ID);
								if (WTQPlayer.Instance.availablePacks.Contains(ID))
									OpenPack(ID);
								}
							,
							delegate {
							});
					}
					if (WTQPlayer.Instance.availablePacks.Contains(ID))
						OpenPack(ID);
				}
			};
		}
	}
	
	private void OpenPack(int packID) {
		// currentPack is set before ResetLevelScreen and the screen push, because LevelScreen
		// reads it to build its list.
		GameManager.currentPack = DataManager.Instance.GetPackIDByIndex(int.Parse(gameObject.name));
		Interface.ResetLevelScreen();
		
		FlurryAgent.Instance.logEvent("OpenPack", new System.Collections.Generic.Dictionary<string, string> {
			{"ID", packID.ToString()}
		});
		
		SoundManager.Instance.PlaySimpleButton();
		Interface.PushScreen(Interface.ViewState.LevelMenu);
	}
	
	public override void OnLayout ()
	{
		base.OnLayout ();
		// The pack title is refreshed on every layout pass.
		title.Text = DataManager.Instance.GetPackTitle(ID);
	}
}
