/*
 * Acts as the root interface controller: a single scene instance, reachable through the static
 * members, that owns the screen references, message popups, alerts, ad plugin and banner. Screens
 * live on a stack of GameObjects where only the top one is active, and every push or pop ends in
 * UpdateBackground, which offers a server alert for the screen's name, shows or hides the banner
 * and toggles the shared background. Awake must run before Start: it sets _instance and builds the
 * popups and banner, and Start then fills the views map, wires reward-ad events, pushes the main
 * menu and starts player sign-in.
 */
using UnityEngine;
using System.Collections;
using Evrerel.Interface;
using System.Collections.Generic;
using Evrerel.Lib;
using Evrerel.Service;
using GoogleMobileAds.Api;
using SponsorPay;

public class Interface : Control {
	/// <summary>
	/// Only the nine values registered in Start map to a screen in views; the static PushScreen and
	/// PopToScreen look the value up in that dictionary.
	/// </summary>
	public enum ViewState {
		MainMenu,
		PauseMenu,
		PackageMenu,
		LevelMenu,
		GameScreen,
		HintScreen,
		ShopScreen,
		MultiplayerScreen,
		InsufficientCoinsAlert,
		AboutScreen,
	}


	public Camera mainCamera;
	public Camera interfaceCamera;
	public Camera screenshotCamera;

	public GameScreen gameScreen;
	public HintScreen hintScreen;
	public PauseScreen pauseScreen;
	public MainMenu mainScreen;
	public ShopPanel shopScreen;
	public PackScreen packScreen;
	public CoinPanel coinPanel;
	public LevelScreen levelScreen;
	public TutorialLayer tutorialLayer;
	public MessageWithButtons dialog;
	public MultiplayerScreen multiplayerScreen;
	public AboutScreen aboutScreen;
	public Alert AlertOk;
	public Alert AlertOkCancel;

	private Evrerel.Interface.SpriteBase _background;
	private SponsorPayPlugin sponsorPayPlugin;
	private ServerNotificationCenter notificationCenter;
	private Message _mainMessage;
	private MessageCoins _coinsMessage;
	/// <summary>
	/// Written only by the state setter, and only when the state actually changes.
	/// </summary>
	public static ViewState prevState;
	public static string notificationsAddress = "http://notifications.example/app-notifications";
	private BannerView bannerView;


	/// <summary>
	/// The bottom entry is the root screen pushed in Start; the pop methods keep at least one entry
	/// and reactivate whatever ends up on top.
	/// </summary>
	private Stack<GameObject> navigationStack = new Stack<GameObject> ();
	/// <summary>
	/// Static and filled once in Start, so it is shared by every caller of the static navigation
	/// methods.
	/// </summary>
	static private Dictionary<ViewState, Control> views = new Dictionary<ViewState, Control> ();
	public SharingObject sharingObject;
	static private ViewState m_state = ViewState.MainMenu;
	private string ApplicationIdentifier {
		get {
			return "WTQ-google";
		}
	}

	public static Interface Instance {
		get {
			return _instance;
		}
	}
	public static Interface _instance;

	public static ViewState state {
		get { return m_state; }
		// Setting the current value again leaves prevState untouched. The navigation methods in
		// this class do not set the state, so it can differ from the screen on top of the stack.
		set {
			if (m_state != value) {
				Debug.Log ("Interface.SetState flurry timed event not implement");
				prevState = m_state;
				m_state = value;
			}
		}
	}



	void OnApplicationQuit () {
		if (bannerView != null) {
			bannerView.Destroy();
		}
	}

	public void OnApplicationFocus(bool focus) {
		// Whenever an Android build regains focus, a new native plugin object is created and asked
		// to switch fullscreen back on.
		if (focus && Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject fullScreenControlClass = new AndroidJavaObject("com.vitotechnology.plugin.FullscreenPlugin");
			if (fullScreenControlClass != null)
			{
				fullScreenControlClass.Call("SetFullscreen", new object[] { true });
			}
		}
	}

	// with GCID
	private void PlayerInitialization(string origin) {
		// Runs only when no GCID is in memory yet; it restores the id and display name that
		// ProcessAuthentication stored in PlayerPrefs, then loads the locally saved player.
		if (string.IsNullOrEmpty (WTQPlayer.Instance.GCID)) {
			if (PlayerPrefs.HasKey ("GCID")) {
				WTQPlayer.Instance.GCID = PlayerPrefs.GetString ("GCID");
			}
			if (PlayerPrefs.HasKey ("GCNAME")) {
				WTQPlayer.Instance.GCName = PlayerPrefs.GetString ("GCNAME");
			}
			Debug.Log("PlayerInitialization with GCID: " + WTQPlayer.Instance.GCID);
			WTQPlayer.Instance.LoadPlayerFromLocal();
		}
	}

	void OnApplicationPause(bool pause) {

		// On platforms other than iPhone, a pause or resume only resets scores. On iPhone, pausing
		// saves the player and marks it signed out, and resuming restores it; prices are then
		// re-downloaded in both cases.
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			WTQPlayer.Instance.ResetScores();
			return;
		}
		Debug.Log("OnApplicationPause " + pause);

		if (pause) {
			WTQPlayer.Instance.SavePlayerToPrefs();
			WTQPlayer.Instance.GCLoggedIn = false;
		} else {
			PlayerInitialization("OnApplicationPause(false)->PlayerInitialization");
		}
		DataManager.Instance.DownloadPricesJSON ();
	}


	public override void Awake () {

		// Built before base.Awake, because UpdateBackground uses it on every navigation change.
		notificationCenter = new ServerNotificationCenter (ApplicationIdentifier, notificationsAddress);
		WTQUtils.DownloadBackgrounds();

		DataManager.Instance.UpdateData();
		base.Awake ();
		// Must be set before any static member is used; Start's PushScreen goes through it.
		_instance = this;
		
		_background = this.GetChild<Evrerel.Interface.SpriteBase>("Background", false);
		WTQUtils.PrepareBackground(_background, "empty");
		// Both popups are created from templates, parented under this object and start hidden; the
		// Show* and Deactivate* methods only toggle them.
		_mainMessage = (Instantiate (WTQUtils.CreateTemplate ("Message")) as GameObject).GetComponent<Message>();
		_coinsMessage = (Instantiate (WTQUtils.CreateTemplate ("MessageWithCoins")) as GameObject).GetComponent<MessageCoins>();
		_mainMessage.transform.parent = transform;
		_coinsMessage.transform.parent = transform;
		_mainMessage.SetActive (false);
		_coinsMessage.SetActive (false);

		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		sponsorPayPlugin.EnableLogging(false);
		sponsorPayPlugin.SetLogLevel(SponsorPay.SPLogLevel.Fatal);

		string adUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";

		// Create a 320x50 banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		// Hidden at once so the banner only appears when UpdateBackground decides to show it.
		bannerView.Hide ();
	}
	
	/// <summary>
	/// Callback for the Authenticate call in Start. On success with a new or different id, the id
	/// is stored and navigation returns to the root screen. A null GCID is logged as a first login,
	/// while an empty non-null one is logged as a change.
	/// </summary>
	void ProcessAuthentication(bool success) {
		Debug.Log("Process authentification: " + success);
		if (success) {
			string id = Social.localUser.id; // WP8, don't call if not authenticated
			string name = Social.localUser.userName; // WP8, don't call if not authenticated

			if (string.IsNullOrEmpty (WTQPlayer.Instance.GCID) || WTQPlayer.Instance.GCID.Equals (id) == false) {
				if (WTQPlayer.Instance.GCID == null) {
					FlurryAgent.Instance.logEvent("First Game Center login");
				} else {
					FlurryAgent.Instance.logEvent("Changed Game Center login");
				}
				PlayerPrefs.SetString ("GCID", id);
				PlayerPrefs.Save();
				WTQPlayer.Instance.GCID = id;
				PopToRootScreen();
			}

			// The name and the signed-in flag are refreshed on every successful sign-in, even when
			// the id is unchanged.
			PlayerPrefs.SetString ("GCNAME", name);
			WTQPlayer.Instance.GCName = name;
			WTQPlayer.Instance.GCLoggedIn = true;
			WTQPlayer.Instance.ResetScores();
			Debug.Log("Authenticated " + id + " " + name + ", checking achievements");
			Social.LoadAchievements (loadedAchievements => {
				Debug.Log( "LoadAchievements Done" );
				Debug.Log(	"Count:" + loadedAchievements.Length );
			});
			if (Application.platform == RuntimePlatform.Android) {
				CloudManager.Instance.LoadSavedGames ();
			}

			GameCenterManager.Instance.Login();
		} else {
			Debug.Log("ProcessAuthentication: Failed to authenticate");
		}
	}
	
	/// <summary>
	/// Order matters here: views must be filled before PushScreen(MainMenu), which looks the screen
	/// up there. GCLoggedIn is cleared before Authenticate so only a successful
	/// ProcessAuthentication sets it again.
	/// </summary>
	void Start () {
		AppsFlyer.trackAppLaunch ();
		if (Application.platform == RuntimePlatform.Android) {
			PushNotificationsAndroid notifications = 
				gameObject.AddComponent<PushNotificationsAndroid>();
			notifications.OnPushAccepted += PushAcceptedHandler;
		}
		Utils.ChangeStyleRecursively (transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
		GameCenterManager.Instance.OnLevelChosen += OnLevelChosen;
		GameCenterManager.Instance.OnMatchStartEvent += OnStartMatch;
		views.Add (ViewState.GameScreen, gameScreen);
		views.Add (ViewState.HintScreen, hintScreen);
		views.Add (ViewState.PauseMenu, pauseScreen);
		views.Add (ViewState.MainMenu, mainScreen);
		views.Add (ViewState.ShopScreen, shopScreen);
		views.Add (ViewState.PackageMenu, packScreen);
		views.Add (ViewState.LevelMenu, levelScreen);
		views.Add (ViewState.MultiplayerScreen, multiplayerScreen);
		views.Add (ViewState.AboutScreen, aboutScreen);

		string adsrewardId = (Application.platform == RuntimePlatform.IPhonePlayer ? "YOUR_SPONSORPAY_IOS_APP_ID" : "YOUR_SPONSORPAY_ANDROID_APP_ID");
		string userId = WTQPlayer.Instance.deviceID;
		string securityToken = (Application.platform == RuntimePlatform.IPhonePlayer ? "YOUR_SPONSORPAY_IOS_SECURITY_TOKEN" : "YOUR_SPONSORPAY_ANDROID_SECURITY_TOKEN");
		SponsorPayPlugin instance = sponsorPayPlugin; 
		// The plugin is started first, and then each handler is subscribed; these handlers drive
		// the reward flows started by ShowVideoAd, ShowInterstitial and ShowOfferWall.
		instance.Start(adsrewardId, userId, securityToken);
		instance.OnNativeExceptionReceived += this.OnNativeExceptionReceivedFromSDK;
		sponsorPayPlugin.OnBrandEngageRequestResponseReceived += this.OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived += this.OnSPBrandEngageErrorReceived;
		sponsorPayPlugin.OnBrandEngageResultReceived += this.OnMBEResultReceived;
		sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += this.OnSuccessfulCurrencyResponseReceived;
		sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += this.OnSPDeltaOfCoinsRequestFailed;
		sponsorPayPlugin.OnInterstitialRequestResponseReceived += this.OnSPInterstitialResponseReceived;
		sponsorPayPlugin.OnInterstitialRequestErrorReceived += this.OnSPInterstitialErrorReceived;
		sponsorPayPlugin.OnInterstitialStatusCloseReceived += this.OnSPInterstitialStatusCloseReceived;
		sponsorPayPlugin.OnInterstitialStatusErrorReceived += this.OnSPInterstitialStatusErrorReceived;
		sponsorPayPlugin.OnOfferWallResultReceived += this.OnOFWResultReceived;

		PushScreen(ViewState.MainMenu);

		var sm = StoreManager.Instance;
		sm.AddProduct ("wtq.pack1");
		sm.AddProduct ("wtq.pack2");
		sm.AddProduct ("wtq.pack3");
		sm.Launch ();

		PlayerInitialization("Interface.Start()->PlayerInitialization");

		PlayerPrefs.Save ();

		WTQPlayer.Instance.GCLoggedIn = false;
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(ProcessAuthentication);

		// Share reads these hooks to decide which cameras the screenshot uses and which link goes
		// into the sharing text.
		Evrerel.Interface.ShareProvider.GetScreenshotCamerasImpl = delegate {
			return new List<Camera> { screenshotCamera };
		};
		Evrerel.Interface.ShareProvider.GetSharingMessageLinkImpl = delegate {
			return "http://share.example/app";
		};

		// Both alerts start hidden; the launch alert below may turn one of them on.
		AlertOk.SetActive(false);
		AlertOkCancel.SetActive(false);

		// The "launch" trigger uses the same alert path as the per-screen triggers in
		// UpdateBackground.
		notificationCenter.TryShowAlert("launch", delegate(string title, string text, string okTitle, string cancelTitle, System.Action<Button> who) {
			ShowAlert(title, text, okTitle, cancelTitle, who);
		});
	}
	
	/// <summary>
	/// Push payloads are only logged, one line per key, with the value and its runtime type.
	/// </summary>
	private void PushAcceptedHandler(System.Collections.IDictionary d) {
		Debug.Log("OnPushAccepted");
		if (d != null) {
			Debug.Log("OnPushAccepted: d != null");
			foreach(string categoryIdKey in d.Keys) {
				Debug.Log("OnPushAccepted: Key = " + categoryIdKey + ", Value = " + d[categoryIdKey] + " of type " + d[categoryIdKey].GetType().FullName);
			}
		}
	}
	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.Log("Interface.OnNativeExceptionReceivedFromSDK: " + message);
	}
	
	/// <summary>
	/// Second step of the video flow that ShowVideoAd starts: when offers exist, the video plays,
	/// and OnMBEResultReceived then asks for the coin delta.
	/// </summary>
	public void OnSPBrandEngageResponseReceived(bool offersAvailable)
	{
		if (offersAvailable) {
			Debug.Log("OnSPBrandEngageResponseReceived SUCCESS");
			sponsorPayPlugin.StartBrandEngage();
		} else 
			Debug.Log("OnSPBrandEngageResponseReceived NO VIDEO OFFERS AVAILABLE");
	}
	
	
	/// <summary>
	/// Requesting new coins leads to OnSuccessfulCurrencyResponseReceived, which credits the
	/// player.
	/// </summary>
	public void OnMBEResultReceived(string message)
	{
		Debug.Log("OnMBEResultReceived: " + message);
		sponsorPayPlugin.RequestNewCoins();
	}
	
	public void OnSPBrandEngageErrorReceived(string message)
	{
		Debug.Log("OnSPBrandEngageErrorReceived message: " + message);
	}
	
	/// <summary>
	/// Answer to ShowInterstitial; the ad is shown only when the request reports one available.
	/// </summary>
	public void OnSPInterstitialResponseReceived(bool adsAvailable)
	{
		if (adsAvailable) {
			sponsorPayPlugin.ShowInterstitialAd();	
		}
		else 
			Debug.Log("OnSPInterstitialResponseReceived NO ADS AVAILABLE");
	}
	
	
	public void OnSPInterstitialErrorReceived(string errorMessage)
	{
		Debug.Log("OnSPInterstitialErrorReceived message: " + errorMessage);
	}
	
	public void OnSPInterstitialStatusCloseReceived(string closeReason)
	{
		Debug.Log("OnSPInterstitialStatusCloseReceived message: " + closeReason);
	}
	
	public void OnSPInterstitialStatusErrorReceived(string errorMessage)
	{
		Debug.Log("OnSPInterstitialStatusErrorReceived message: " + errorMessage);
	}
	
	// Event fired when the plugin has successfully received a response from the
	// "Virtual Currency" service.
	public void OnSuccessfulCurrencyResponseReceived(SponsorPay.SuccessfulCurrencyResponse response)
	{
		Debug.Log( "OnSuccessfulCurrencyResponseReceived: " + response.DeltaOfCoins);
		// The delta is cast to int before it is added to the player's gold.
		WTQPlayer.Instance.AddGold((int)response.DeltaOfCoins);
	}
	
	// This event is raised when the "Virtual Currency" request could not be completed
	public void OnSPDeltaOfCoinsRequestFailed(SponsorPay.RequestError error)
	{
		Debug.Log("OnSPDeltaOfCoinsRequestFailed: " + error.Type + " / " + error.Code + " / " + error.Message );
	}
	
	public void OnOFWResultReceived(string message)
	{
		// Closing the offer wall also triggers a coin request, so rewards earned there reach
		// AddGold through the same currency callback.
		Debug.Log ("OnOFWResultReceived " + message);
		sponsorPayPlugin.RequestNewCoins();
	}
	
	void Update() {
		// Half the screen height as the orthographic size gives one world unit per pixel; the
		// division is on integers, so 1081 pixels gives 540.
		mainCamera.orthographicSize = Screen.height / 2;
		interfaceCamera.orthographicSize = mainCamera.orthographicSize;
		MouseManager.Update();
		HardwareInputManager.Update(); //has to be activated manually for some reason
		// Layout runs every frame, so size changes apply without any extra event.
		Layout(null);
	}
		
	static public void OnQuotesReloaded() {
		_instance.multiplayerScreen.StartMatchMaker();
		// Unsubscribes itself, so each subscription starts the matchmaker once.
		DataManager.Instance.OnQuotesReloaded -= OnQuotesReloaded;
	}
	
	static public void OnStartMatch(bool isServer) {
		_instance.multiplayerScreen.GetComponent<MultiplayerScreen>().StartMatch();
	}
	
	/// <summary>
	/// Stores the chosen quote and pack as the current ones, loads the multiplayer game with the
	/// shared seed, shows the game screen and announces the pack title in a message that closes on
	/// click.
	/// </summary>
	static public void OnLevelChosen(int levelId, int packid, int seed) {
		GameManager.currentQuote = levelId;
		GameManager.currentPack = packid;
		GameManager.Instance.LoadQuoteToMultiplayerGame(levelId, seed);
		PushScreen(Interface.ViewState.GameScreen);
		ShowMessage("\"" + DataManager.Instance.GetPackTitle(packid) + "\" " + Localization.Localize("PACK"), ()=>{DeactivateMainMessage();});
	}
	
	static public TutorialLayer Tutorial {
		get { return _instance.tutorialLayer; }
	}
	
	/// <summary>
	/// The static navigation wrappers need _instance from Awake and views from Start.
	/// </summary>
	static public void PushScreen (ViewState newState) {
		_instance.PushScreen(views[newState].gameObject);
	}

	static public void PopScreen() {
		_instance.PopScreen_internal();
	}

	static public void PopToRootScreen() {
		_instance.PopToRootScreen_internal();
	}

	static public void PopToScreen(ViewState oldState) {
		_instance.PopToScreen_internal(views[oldState].gameObject);
	}
	
	static public void ResetLevelScreen() {
		SelectScreen screen = _instance.levelScreen.GetComponent<SelectScreen>();
		screen.SetCurrentPage (0);
	}
	
	static public void DeactivateMessages() {
		DeactivateCoinsMessage();
		DeactivateMainMessage();
	}
	
	static public void DeactivateMainMessage() {
		_instance._mainMessage.SetActive (false);
	}
	
	static public void DeactivateCoinsMessage() {
		_instance._coinsMessage.SetActive (false);
	}

	static public bool IsMainMessageActive() {
		return _instance._mainMessage.gameObject.activeSelf;
	}
	
	/// <summary>
	/// The main message is checked before the coins message. Returns true when a popup took the
	/// back action, even if it has no click handler. The popup itself stays visible unless that
	/// handler hides it.
	/// </summary>
	static public bool MessageBackHandler() {
		if (_instance._mainMessage.gameObject.activeSelf) {
			if (_instance._mainMessage.OnMessageClick != null) {
				_instance._mainMessage.OnMessageClick();
			}
			return true;
		}
		if (_instance._coinsMessage.gameObject.activeSelf) {
			if (_instance._coinsMessage.OnMessageClick != null) {
				_instance._coinsMessage.OnMessageClick();
			}
			return true;
		}
		return false;
	}
	
	static public void ShowVideoAd() {
		Instance.sponsorPayPlugin.RequestBrandEngageOffers ("coin", true);
	}
	
	static public void ShowInterstitial() {
		Instance.sponsorPayPlugin.RequestInterstitialAds ();
	}	
	
	static public void ShowOfferWall() {
		Instance.sponsorPayPlugin.LaunchOfferWall ("coin");
	}
	
	static public void ShowDialog(string message, Message.OnClickDelegate delegateOK, Message.OnClickDelegate delegateCancel) {
		_instance.dialog.SetActive(true);
		_instance.dialog.MessageText.Text = (message);
		// Each button hides the dialog before running its callback; a null callback just closes
		// it.
		_instance.dialog.OnOKClicked =  delegate()
		{
			_instance.dialog.SetActive(false);
			if (delegateOK != null)
				delegateOK();
		} ;
		
		_instance.dialog.OnCancelClicked = delegate()
		{
			_instance.dialog.SetActive(false);
			if (delegateCancel != null)
				delegateCancel();
		};
		
	}

	static public void ShowAlertForTrigger(string triggerString) {
		_instance.ShowAlert(triggerString);
	}
	
	/// <summary>
	/// Asks the notification center for an alert tied to the trigger; the callback shows it through
	/// the private ShowAlert overload.
	/// </summary>
	private void ShowAlert(string triggerString) {
		notificationCenter.TryShowAlert(triggerString, delegate(string title, string text, string okTitle, string cancelTitle, System.Action<Button> who) {
			ShowAlert(title, text, okTitle, cancelTitle, who);
		});
	}
	
	static public void ShowMessage (string text, Message.OnClickDelegate delegateMessage) {
		ShowMessage(text, null, delegateMessage);
	}
	
	static public void ShowMessage (string text, string sharemessage, Message.OnClickDelegate delegateMessage) {
		// Both popups are hidden first, so only one message is on screen at a time. The click
		// handler is replaced on each call.
		_instance._coinsMessage.gameObject.SetActive (false);
		_instance._mainMessage.gameObject.SetActive (false);
		_instance._mainMessage.MessageText.Text = (text);
		_instance._mainMessage.fbmessage = sharemessage;
		_instance._mainMessage.gameObject.SetActive (true);
		_instance._mainMessage.OnMessageClick = delegateMessage;
	}
	
	static public void ShowMessageWithCoinsAndSharing(CoinsAdd[] coins, string title, string sharemessage, Message.OnClickDelegate delegateMessage) {
		// An empty coin list falls back to a plain message in the big font. Otherwise the font tag
		// is reset to normal, so a later plain message does not keep the big size.
		if (coins.Length == 0) {
			_instance._mainMessage.MessageText.characterSizeTag = "fontMessageTextBig";
			ShowMessage(title, sharemessage, delegateMessage);
			return;
		} else {
			_instance._mainMessage.MessageText.characterSizeTag = "fontMessageText";
		}
		_instance._coinsMessage.gameObject.SetActive (false);
		_instance._mainMessage.gameObject.SetActive (false);
		_instance._coinsMessage.AddTitle (title);
		_instance._coinsMessage.ClearStrings();
		int sum = 0;
		foreach (CoinsAdd coin in coins) {
			sum += coin.amount;
			_instance._coinsMessage.AddString(coin);
		}
		_instance._coinsMessage.Layout();
		
		// The summed amounts pick the sound: amounts 3 and 2 give 5 and the big sound, a single 2
		// gives the small one, and any total below 2 plays the single-coin sound.
		if (sum >= 5) {
			SoundManager.Instance.PlayWinCoinsBig();
		} else if (sum >= 2) {
			SoundManager.Instance.PlayWinCoinsSmall();
		} else {
			SoundManager.Instance.PlayWinCoin();
		}
		_instance._coinsMessage.fbmessage = sharemessage;
		_instance._coinsMessage.gameObject.SetActive (true);
		_instance._coinsMessage.OnMessageClick = delegateMessage;
	}
	
	private void PopToRootScreen_internal() {
		// Needs a non-empty stack. Pops everything except the root, hiding each popped screen, and
		// then re-activates the root.
		while (navigationStack.Count > 1) {
			navigationStack.Peek().SetActive(false);
			navigationStack.Pop();
		}
		navigationStack.Peek().SetActive(true);
		UpdateBackground();
	}
	
	private void PopScreen_internal() {
		// The root is never popped; when the result is the game screen, the tutorial resumes.
		if (navigationStack.Count > 1) {
			navigationStack.Peek().SetActive(false);
			navigationStack.Pop ();
		}
		navigationStack.Peek().SetActive(true);
	
		if (navigationStack.Peek () == gameScreen.gameObject) {
			Tutorial.ContinueTutorial();
		}
		UpdateBackground();
	}
	
	private void PopToScreen_internal(GameObject screen) {
		// Stops at the given screen or at the root, whichever comes first, so a screen that is not
		// on the stack leaves only the root.
		while (navigationStack.Count > 1 && !(navigationStack.Peek().Equals(screen) )) {
			navigationStack.Peek().SetActive(false);
			navigationStack.Pop ();
		}
		navigationStack.Peek().SetActive(true);
		UpdateBackground();
	}

	private void PushScreen (GameObject screen) {
		// Only the top entry is compared, so a screen already lower in the stack is pushed again
		// as a new entry.
		if ((navigationStack.Count > 0) && (navigationStack.Peek () == screen)) {
			///we're already there
			return;
		}
		if (navigationStack.Count > 0) {
			navigationStack.Peek().SetActive(false);
		}
		navigationStack.Push(screen);
		navigationStack.Peek().SetActive(true);
		UpdateBackground();
	}
	
	private void UpdateBackground() {
		if (navigationStack.Count == 0) {
			return;
		}
		GameObject currentScreen = navigationStack.Peek();
		// The alert trigger is the screen GameObject's name.
		notificationCenter.TryShowAlert(currentScreen.name, delegate(string title, string text, string okTitle, string cancelTitle, System.Action<Evrerel.Interface.Button> who) {
			ShowAlert(title, text, okTitle, cancelTitle, who);
		});
		/// navigating AdBanner
		if (bannerView != null) {
			// The banner is considered only on the pause, main and shop screens, and a fresh ad is
			// requested only when the main screen appears.
			if (pauseScreen.gameObject == currentScreen || mainScreen.gameObject == currentScreen || shopScreen.gameObject == currentScreen) {				//we need banner here
			/// load a new ad when the main screen is shown
				if (mainScreen.gameObject == currentScreen) {
					AdRequest request = new AdRequest.Builder()
						.AddTestDevice("TEST_DEVICE_ID_1")
							.AddTestDevice("TEST_DEVICE_ID_2")
							.Build();
					
					bannerView.LoadAd(request);
				}
				/// show banner with the configured probability
				int rnd = UnityEngine.Random.Range(0,100);
				// Range(0,100) gives 0 to 99 and the test is <, so bannerPr 0 never shows and 100
				// or more always shows.
				if (rnd < DataManager.bannerPr) {
					bannerView.Show();
				}
			} else {
				bannerView.Hide();
			}	
		}
		
		// Only direct children are checked for the name "Background".
		foreach (Transform child in currentScreen.transform) {		//we have to turn off background; some of the screens want it invisible
			if (child.gameObject.name == "Background") {
				_background.SetActive(false);
				return;
			}
		}
		// if there was no background, then we need to turn it on
		_background.SetActive(true);
	}

	public void Share (string signatureMessage = null, string customMessage = null)
	{
		// The card shows the quote and, below it, the origin and pack title on separate lines. For
		// example, an origin "Act I" with a pack title "Classics" gives two lines, and an empty
		// origin gives only the title.
		sharingObject.Quote.Text = GameManager.Instance.quoteString;
		string origin = GameManager.Instance.originString;
		if (!string.IsNullOrEmpty (origin)) {
			origin += "\n";
		}
		origin += DataManager.Instance.GetPackTitle (GameManager.currentPack);
		sharingObject.Origin.Text = origin;
		string message = Localization.Localize ("SHARING_TEXT");
		string link = Evrerel.Interface.ShareProvider.GetSharingMessageLink ();
		// Every "%link%" placeholder in the localized text is replaced by the link from
		// ShareProvider.
		message = message.Replace("%link%", link);
		string screenshotPath = System.IO.Path.Combine(Application.persistentDataPath,"screenshot.png");
		Sharing.screenshotCameras = Evrerel.Interface.ShareProvider.GetScreenshotCameras ();
		// The capture runs as a coroutine that switches the sharing object on only while the
		// screenshot is taken, sized to its design size. The share step gets the same file path.
		StartCoroutine(
			Sharing.CaptureScreenshot(
				x => x.gameObject.SetActive(true),
				x => x.gameObject.SetActive(false),
				(int)sharingObject.DesignSize.x,
				(int)sharingObject.DesignSize.y
				)
		);
		FlurryAgent.Instance.logEvent("Share - Activity");
		StartCoroutine (Sharing.actionWithScreenshot (() => Sharing.Instance.ShareActivity (
							message,
							Localization.Localize("SHARE_SUBJECT"),
							screenshotPath),
						screenshotPath));
	}

	// Notifications


	private bool ShowAlert(string title, string text, string okTitle, string cancelTitle, System.Action<Button> onAlert) {
		// A null cancelTitle selects the single-button alert. Either alert hides itself before
		// passing the pressed button to onAlert. The method always returns true.
		bool haveCancel = cancelTitle != null;
		Alert alert = haveCancel ? AlertOkCancel : AlertOk; 
		alert.Title = title;
		alert.Text = text;
		alert.OkTitle = okTitle;
		alert.CancelTitle = cancelTitle;
		alert.OnAlert = delegate(Button who) {
			alert.SetActive(false);
			if (onAlert != null) {
				onAlert(who);
			}
		};
		alert.SetActive(true);
		return true;
	}
}
