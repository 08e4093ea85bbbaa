/*
 * Builds the coin shop page. Awake creates the title and back button, makes three purchase packs
 * plus offerwall, video, rate and share items from one template, and lays the visible ones out in
 * a two-row grid before hiding the page. BuildButtons fills coin amounts from DataManager and
 * wires clicks to purchases, ads, the offerwall or the rating flow. Prices arrive through
 * StoreManager.OnProductGotPrice and are read again on every enable, which also refreshes coin
 * labels and hooks the hardware back key until the page is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;

public class ShopPanel : Page
{
	public List<StoreItemButton> packs = new List<StoreItemButton> ();

	public SpriteText title;

	public StoreItemButton rateButton;

	public StoreItemButton offerwallButton;

	public StoreItemButton videoButton;

	public StoreItemButton shareButton;

	private Button _shopBackButton;

	public override void Awake ()
	{
		GameObject titleTemplate = WTQUtils.CreateTemplate ("Title");
		this.title = (UnityEngine.Object.Instantiate (titleTemplate) as GameObject).GetComponent<SpriteText> ();
		this.title.gameObject.transform.parent = base.transform;
		this.title.Text = Localization.Localize ("SHOP");
		GameObject backButtonObject = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/BackButton")) as GameObject;
		this._shopBackButton = backButtonObject.GetComponent<Button> ();
		this._shopBackButton.gameObject.transform.parent = base.transform;
		WTQUtils.SetButtonTitle (this._shopBackButton, "BACK");
		this._shopBackButton.OnButtonClick = delegate(Button who) {
			this.BackHandler ();
		};
		// PrepareStoreItem appends to this list, and the grid size below is computed from whatever
		// it holds.
		if (this.items == null) {
			this.items = new List<GameObject> ();
		}
		this.packs.Clear ();
		GameObject storeItemTemplate = WTQUtils.CreateTemplate ("StoreItem");
		// Each cell is the template's design size minus an 8-unit border on both sides, e.g. a
		// 200x300 design size gives 184x284.
		base.itemSize = storeItemTemplate.GetComponent<Button> ().DesignSize;
		this.itemBorderSize = new Vector2 (8f, 8f);
		base.itemSize -= 2f * this.itemBorderSize;
		// Pack order matches DataManager.packGold indices used in BuildButtons and
		// OnEnableImplEvrerel.
		this.packs.Add (this.PrepareStoreItem ("pack1", "CoinImage3", storeItemTemplate));
		this.packs.Add (this.PrepareStoreItem ("pack2", "CoinImage5", storeItemTemplate));
		this.packs.Add (this.PrepareStoreItem ("pack3", "CoinImage7", storeItemTemplate));
		this.offerwallButton = this.PrepareStoreItem ("offerwall", "CoinImageFree", storeItemTemplate);
		this.videoButton = this.PrepareStoreItem ("video", "CoinImageVideo", storeItemTemplate);
		this.rateButton = this.PrepareStoreItem ("rate", "CoinImageRate", storeItemTemplate);
		this.shareButton = this.PrepareStoreItem ("share", "CoinImageShare", storeItemTemplate);
		// The share item is built and labelled but removed from the layout list and hidden, so it
		// takes no grid cell.
		this.items.Remove (this.shareButton.gameObject);
		this.shareButton.SetActive (false);
		this.BuildButtons ();
		StoreManager.Instance.OnProductGotPrice += delegate(string productID) {
			UnityEngine.Debug.Log ("OnProductGotPrice " + productID);
			for (int i = 0; i != this.packs.Count; i++) {
				// A product ID matches when it is the pack object's name with a "WTQ." or "wtq."
				// prefix, e.g. "WTQ.pack2" updates the second pack's price; other IDs are ignored.
				if (productID == "WTQ." + this.packs [i].name || productID == "wtq." + this.packs [i].name) {
					this.packs [i].price.Text = StoreManager.Instance.priceForProduct (productID);
				}
			}
		};
		// With six items (three packs, offerwall, video, rate) this gives (6-1)/2+1 = 3 columns by
		// 2 rows, and the width is 3 cells plus 4 borders of 8.
		base.countX = (this.items.Count - 1) / 2 + 1;
		base.countY = 2;
		base.totalSize.x = base.countX * this.itemSize.x + (base.countX + 1) * this.itemBorderSize.x;
		base.totalSize.y = base.countY * this.itemSize.y + (base.countY + 1) * this.itemBorderSize.y;
		base.Awake ();
		base.SetActive (false);
		this.UpdateScale ();
	}

	private StoreItemButton PrepareStoreItem (string itemIdentifier, string imageIdentifier, GameObject storeItemTemplate)
	{
		GameObject itemObject = UnityEngine.Object.Instantiate (storeItemTemplate) as GameObject;
		StoreItemButton item = itemObject.GetComponent<StoreItemButton> ();
		// The active image is always added; the inactive image is added only when a template with
		// the "Inactive" suffix exists.
		GameObject activeImage = UnityEngine.Object.Instantiate (WTQUtils.CreateTemplate ("StoreImage/" + imageIdentifier)) as GameObject;
		activeImage.transform.parent = item.transform;
		activeImage.name = "activeimage";
		GameObject inactiveImageTemplate = WTQUtils.CreateTemplate ("StoreImage/" + imageIdentifier + "Inactive");
		if (inactiveImageTemplate != null) {
			GameObject inactiveImage = UnityEngine.Object.Instantiate (inactiveImageTemplate) as GameObject;
			inactiveImage.transform.parent = item.transform;
			inactiveImage.name = "inactiveimage";
		}
		item.gameObject.name = itemIdentifier;
		item.gameObject.transform.parent = base.transform;
		this.items.Add (item.gameObject);
		return item;
	}

	private void BuildButtons ()
	{
		for (int i = 0; i != this.packs.Count; i++) {
			if (this.packs [i] == null) {
				UnityEngine.Debug.LogError ("Packs " + i + " is null");
			} else if (this.packs [i].coins == null) {
				UnityEngine.Debug.LogError ("Packs " + i + " coins is null");
			}
			this.packs [i].coins.Text = DataManager.packGold [i].ToString ();
			string productName = "WTQ." + this.packs [i].name;
			// Each handler captures its own productName, so pack i buys "WTQ." plus its own name,
			// e.g. "WTQ.pack1".
			this.packs [i].OnButtonClick = ((Button x) => {
				SoundManager.Instance.PlaySimpleButton ();
				StoreManager.Instance.BuyProduct (productName);
			});
		}
		// Non-pack items show no price; their coin labels are cleared and then set to reward
		// amounts, except the offerwall's, which stays blank.
		this.shareButton.price.Text = string.Empty;
		this.rateButton.price.Text = string.Empty;
		this.offerwallButton.price.Text = string.Empty;
		this.videoButton.price.Text = string.Empty;
		this.shareButton.coins.Text = string.Empty;
		this.rateButton.coins.Text = string.Empty;
		this.offerwallButton.coins.Text = string.Empty;
		this.videoButton.coins.Text = string.Empty;
		this.shareButton.coins.Text = DataManager.netGold.ToString ();
		this.rateButton.coins.Text = DataManager.rateGold.ToString ();
		this.videoButton.coins.Text = DataManager.videoGold.ToString ();
		this.videoButton.OnButtonClick = delegate(Button x) {
			SoundManager.Instance.PlaySimpleButton ();
			Interface.ShowVideoAd ();
		};
		this.offerwallButton.OnButtonClick = delegate(Button x) {
			SoundManager.Instance.PlaySimpleButton ();
			Interface.ShowOfferWall ();
		};
		this.rateButton.SetActive (!WTQPlayer.Instance.rated);
		// The reward is paid once: rated is checked before adding rateGold, then the button is
		// hidden, the flag set and the data saved; later clicks only open the market.
		this.rateButton.OnButtonClick = delegate(Button x) {
			FlurryAgent.Instance.logEvent ("Rate application shop");
			SoundManager.Instance.PlaySimpleButton ();
			AppLinkItem.OpenMarket ("wtq", true);
			if (!WTQPlayer.Instance.rated) {
				WTQPlayer.Instance.AddGold (DataManager.rateGold);
				this.rateButton.SetActive (false);
				WTQPlayer.Instance.rated = true;
				CloudManager.SaveSocialData ();
			}
		};
	}

	private bool turnTwitter {
		get {
			DateTime lastTweet = WTQPlayer.Instance.lastTweet;
			DateTime now = DateTime.Now;
			// Compares calendar dates by year, then month, then day, ignoring the time of day:
			// 23:59 followed by 00:01 on the next day gives true, while 23 hours within one day
			// gives false.
			return now.Year > lastTweet.Year || (now.Year == lastTweet.Year && (now.Month > lastTweet.Month || (now.Month == lastTweet.Month && now.Day > lastTweet.Day)));
		}
	}

	private bool turnFacebook {
		get {
			DateTime lastFacebook = WTQPlayer.Instance.lastFacebook;
			DateTime now = DateTime.Now;
			return now.Year > lastFacebook.Year || (now.Year == lastFacebook.Year && (now.Month > lastFacebook.Month || (now.Month == lastFacebook.Month && now.Day > lastFacebook.Day)));
		}
	}

	public override void OnEnableImplEvrerel ()
	{
		// Runs on every enable, so prices fetched since Awake and a rating made elsewhere are
		// shown; only the "WTQ." prefix is used here.
		this.rateButton.SetActive (!WTQPlayer.Instance.rated);
		Application.targetFrameRate = 40;
		Interface.state = Interface.ViewState.ShopScreen;
		for (int i = 0; i < this.packs.Count; i++) {
			string productID = "WTQ." + this.packs [i].name;
			this.packs [i].price.Text = StoreManager.Instance.priceForProduct (productID);
			this.packs [i].coins.Text = DataManager.packGold [i].ToString ();
		}
		this.shareButton.coins.Text = DataManager.netGold.ToString ();
		this.rateButton.coins.Text = DataManager.rateGold.ToString ();
		this.videoButton.coins.Text = DataManager.videoGold.ToString ();
		base.showAnimation.StartAnimation (1f, 0f, Curve.NonLinear, 1f);
		// Paired with the removal in OnDisableImplEvrerel, so the handler is registered only while
		// the page is active.
		HardwareInputManager.BackPressed += this.BackHandler;
	}

	public override void OnDisableImplEvrerel ()
	{
		base.OnDisableImplEvrerel ();
		HardwareInputManager.BackPressed -= this.BackHandler;
	}

	private void BackHandler ()
	{
		SoundManager.Instance.PlaySimpleButton ();
		Interface.PopScreen ();
	}
}
