/*
 * Builds the main menu in Awake, adding the background, a localised title, three menu buttons from
 * one template that share a single click handler, and an info button. OnLayout stacks the three
 * buttons around the vertical centre, and UpdateAnimation fades the title and buttons in one after
 * another. Clicks are routed by comparing the sender with the stored buttons.
 */
using UnityEngine;
using Evrerel.Interface;
using GooglePlayGames;

public class MainMenu : ScreenPanel {
    public SpriteText title;
	private Button _singlePlayerButton;
	private Button _multiPlayerButton;
	private Button _achievementsButton;
	private Button _aboutButton;
	SpriteBase _background;
	
	protected override void Awake ()
	{
		_background = this.GetChild<SpriteBase>("Background");
		WTQUtils.PrepareBackground(_background, "main");
		
		GameObject textTemplate = WTQUtils.CreateTemplate("Title");
		title = (Instantiate(textTemplate) as GameObject).GetComponent<SpriteText>();
		title.gameObject.transform.parent = transform; // add child
		title.Text = Localization.Localize("APPTITLE");
		
		GameObject buttonTemplate = WTQUtils.CreateTemplate("MenuButton");
		
		
		_singlePlayerButton = CreateButton(buttonTemplate, "SINGLEPLAYER");
		_multiPlayerButton = CreateButton(buttonTemplate, "MULTIPLAYER");
		_achievementsButton = CreateButton(buttonTemplate, "ACHIEVEMENTS");
		
		_aboutButton = transform.Find("InfoButton").GetComponent<Button>();
		_aboutButton.OnButtonClick = delegate( Button x ) {
			SoundManager.Instance.PlaySimpleButton();
			Interface.PushScreen(Interface.ViewState.AboutScreen);
		};
		// base.Awake runs only after every child has been created and parented.
		base.Awake ();
	}

	public override void OnLayout ()
	{
		// Multiplayer is centred, single player sits one button height less 8 on one side and
		// achievements the same on the other, so neighbours overlap by 8; with a height of 480 and
		// 60-unit buttons the offsets are 158, 210 and 262.
		_multiPlayerButton.BorderMax.y = (get_size(true).y - _multiPlayerButton.DesignSize.y) / 2;
		_singlePlayerButton.BorderMax.y = _multiPlayerButton.BorderMax.y
												- _singlePlayerButton.DesignSize.y + 8;
		_achievementsButton.BorderMax.y = _multiPlayerButton.BorderMax.y
												+ _achievementsButton.DesignSize.y - 8; 
	}

	// Use this for initialization
	void Start () {
	
	}
	
	private Button CreateButton(GameObject buttonTemplate, string caption)
	{
		Button button = (Instantiate(buttonTemplate) as GameObject).GetComponent<Button>();
		WTQUtils.SetButtonTitle(button, caption);
		// The shared handler is added alongside any handler the template already carries.
		button.OnButtonClick += OnButtonClick;
		button.transform.parent = transform; // add child
		// New buttons start invisible until UpdateAnimation raises their alpha.
		button.alpha = 0;
		button.Layout(this);
		return button;
	}
	
	private void OnButtonClick(Button button)
	{
		SoundManager.Instance.PlaySimpleButton();
		
		
		if (button == _singlePlayerButton) {
			Interface.PushScreen(Interface.ViewState.PackageMenu);
		} else 
		if (button == _achievementsButton) {
			// Android goes through Play Games, while other platforms use Unity's Social API.
			if(Application.platform == RuntimePlatform.Android)
				PlayGamesPlatform.Instance.ShowAchievementsUI();
			else
				Social.ShowAchievementsUI();
		} else 
		if (button == _multiPlayerButton) {
			// Without a game-centre login, multiplayer only calls GameCenterManager.OpenApp (which
			// just logs on Android) and stays on this screen.
			if (!WTQPlayer.Instance.GCLoggedIn) {
				GameCenterManager.Instance.OpenApp();
				return;
			}

			// The reload subscription is made before DownloadQuotesJSON is called.
			DataManager.Instance.OnQuotesReloaded += Interface.OnQuotesReloaded;
			DataManager.Instance.DownloadQuotesJSON();
			Interface.PushScreen(Interface.ViewState.MultiplayerScreen);
			return;
		} else {
			Debug.Log("Click "+button.name);
		}
	}
	
	protected override void UpdateAnimation (float value) {
		Control coinsControl = Interface.Instance.coinPanel.GetComponent<Control>();
		// The coin panel's alpha here only ever rises, so its fade-in is not undone.
		coinsControl.alpha = Mathf.Max(coinsControl.alpha, Mathf.Clamp01(value));
		
		// Scaling by 4 staggers the fades: at value 0.5 the title, single and multiplayer buttons
		// are full and achievements is at half, and all are fully shown by 0.625.
		value*=4;
		title.alpha = Mathf.Clamp01(value);
		
		_singlePlayerButton.alpha = Mathf.Clamp01(value - 0.5f);
		_multiPlayerButton.alpha = Mathf.Clamp01(value - 1.0f);
		_achievementsButton.alpha = Mathf.Clamp01(value - 1.5f);
	}
	
	public override void OnEnableImplEvrerel() {
		Application.targetFrameRate = 40;
		Interface.state = Interface.ViewState.MainMenu;
		base.OnEnableImplEvrerel();
	}
}
