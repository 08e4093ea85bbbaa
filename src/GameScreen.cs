/*
 * Runs the in-game screen. Each frame it copies the quote and origin from the GameManager
 * singleton into the puzzle view, advances the timer while the game is unfinished, and refreshes
 * the lead count and time. Enabling resyncs every widget and replays any end-of-game or
 * hint-closing message already due, then subscribes to GameManager events and the back key;
 * disabling removes them. Solving or finishing hides the controls and shows a coins-and-sharing
 * message whose button leaves the screen. The pause button and the back key both go through
 * PauseHandler.
 */
using UnityEngine;

using Evrerel.Interface;

public class GameScreen : ScreenPanel
{
    private Button _pauseButton;
    private Button _hintButton;
    private Keyboard _keyboard;
    private PuzzleString _puzzleString;
    private SpriteText _leadPanelText;
    private TimePanel _timePanel;
    private SpriteBase _background;

    /// <summary>
    /// Buttons come from prefabs and the other widgets are looked up by child name; base.Awake runs
    /// only after all of them exist.
    /// </summary>
    protected override void Awake()
    {
        WTQUtils.InitColors();
        GameObject baseButtonTemplate = WTQUtils.CreateTemplate("BaseButton");

        _pauseButton = (Instantiate(Resources.Load("Prefabs/PauseButton")) as GameObject).GetComponent<Button>();
        _hintButton = (Instantiate(Resources.Load("Prefabs/OpenHintButton")) as GameObject).GetComponent<Button>();
        _hintButton.Anchor = new Control.anchor[] { Control.anchor.MAX_SIDE, Control.anchor.MIN_SIDE };

        _keyboard = this.GetChild<Keyboard>("Keyboard");
        _puzzleString = this.GetChild<PuzzleString>("PuzzleString");
        _leadPanelText = this.GetChild<SpriteText>("LeadPanel");
        _timePanel = this.GetChild<TimePanel>("TimePanel");
        _background = this.GetChild<SpriteBase>("Background");
        WTQUtils.PrepareBackground(_background, "game");

        // Reparenting makes the instantiated buttons part of this screen's hierarchy, so they
        // show, hide and lay out with it.
        _pauseButton.gameObject.transform.parent = transform;
        _hintButton.gameObject.transform.parent = transform;

        WTQUtils.SetButtonTitle(_pauseButton, "Pause");
        WTQUtils.SetButtonTitle(_hintButton, "Hint");

        _hintButton.OnButtonClick = delegate(Button who)
        {
            Tutorial t = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
            // When the current quote has a tutorial and it rejects this action, the press is
            // ignored entirely, with no sound and no screen change.
            if (t != null && !t.ActionCheck("hint_btn pressed")) return;

            SoundManager.Instance.PlaySimpleButton();
            // Quote progress is saved before leaving for the hint screen.
            WTQPlayer.Instance.SavePlayerQuotesToPrefs(GameManager.currentPack); 
            Interface.PushScreen(Interface.ViewState.HintScreen);
        };

        _pauseButton.OnButtonClick = delegate(Button who)
        {
            PauseHandler();
        };

        base.Awake();
    }

    /// <summary>
    /// Shared by the pause button and the hardware back key while this screen is enabled.
    /// </summary>
    void PauseHandler()
    {
        // When an open message consumes the back action, nothing else happens.
        if (Interface.MessageBackHandler())
            return;

        SoundManager.Instance.PlaySimpleButton();
        // In multiplayer this button reads RESIGN and forfeits the game; in single player it opens
        // the pause menu.
        if (GameManager.Instance.multiplayer)
            GameManager.Instance.Resign();
        else
        {
            Interface.Tutorial.PauseTutorial();
            WTQPlayer.Instance.SavePlayerQuotesToPrefs(GameManager.currentPack);
            Interface.PushScreen(Interface.ViewState.PauseMenu);
        }
    }

    protected override void Update()
    {
        // A negative quote id means no game is loaded, so the whole update is skipped, including
        // base.Update.
        if (GameManager.Instance.curGameQuoteID < 0)
            return;

        _puzzleString.quote = GameManager.Instance.quoteString;
        _puzzleString.origin = GameManager.Instance.originString;
        // The timer stops once the game is finished; HintScreen.Update advances the same timer
        // while hints are open.
        if (!GameManager.Instance.GameFinished)
            GameManager.Instance.AdvanceTime(Time.deltaTime);
        _leadPanelText.Text = Localization.Localize("LEADS") + ": " + GameManager.Instance.leadCount;

        _timePanel.UpdateTime(GameManager.Instance.timer());

        base.Update();
    }

    /// <summary>
    /// Going to the background during a multiplayer game resigns it; on resume the keyboard layout
    /// is reapplied.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Debug.Log("GameScreen OnApplicationPause: " + pause);

        if (pause)
        {
            if (GameManager.Instance.multiplayer)
            {
                Debug.Log("Resign from pause");
                GameManager.Instance.Resign();
            }
        }
        else
        {
            _keyboard.setLayout(GameManager.Instance.layout);
        }
    }

    /// <summary>
    /// Keeps the screen awake during play; OnDisableImplEvrerel restores the system setting.
    /// </summary>
    public override void OnEnableImplEvrerel()
    {
        // HintScreen sets the same frame rate when it is enabled.
        Application.targetFrameRate = 40;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Interface.state = Interface.ViewState.GameScreen;
        _keyboard.gameObject.SetActive(true);
        _pauseButton.SetActive(true);
        _hintButton.SetActive(true);
        _keyboard.setLayout(GameManager.Instance.layout);
        _puzzleString.UpdateStrings(GameManager.Instance.quoteString, GameManager.Instance.originString);
        _leadPanelText.Text = Localization.Localize("LEADS") + ": " + GameManager.Instance.leadCount;
        _timePanel.UpdateTime(GameManager.Instance.timer());

        if (GameManager.Instance.multiplayer)
            WTQUtils.SetButtonTitle(_pauseButton, "RESIGN");
        else
            WTQUtils.SetButtonTitle(_pauseButton, "PAUSE");
        // Handlers are detached while the screen is disabled, so an end of game that happened
        // meanwhile is replayed here.
        if (!GameManager.Instance.multiplayer && GameManager.Instance.QuoteSolved)
            GameScreenGameSolved();
        if (GameManager.Instance.multiplayer && GameManager.Instance.GameFinished)
        {
            Debug.Log("==============================\nGameScreen strange code: does it really work ever?\n======================================");
            MultiplayerGameFinished();
        }
        // Hint state 3 is the multiplayer close-hint case; the message is shown only if no main
        // message is already up.
        if (GameManager.Instance.hintState == 3 && !Interface.IsMainMessageActive())
        {
            //multiplayer game. hint close first condition
            Interface.ShowMessage(Localization.Localize("CLOSE_HINT_MESSAGE"), delegate()
            {
                Debug.Log("CloseHint delegate for Multiplayer");
                Interface.DeactivateMainMessage();
                GameManager.Instance.CloseHint();
            });
        }
        // Any active hint state hides the hint button until HintDeactivate shows it again.
        if (GameManager.Instance.hintState > 0)
        {
            _hintButton.SetActive(false);
        }

        // Every handler added here is removed in OnDisableImplEvrerel; adding one here needs a
        // matching removal there or it fires twice after re-enable.
        GameManager.Instance.OnGlyphStateChanged += GlyphStateChanged;
        GameManager.Instance.OnGameSolved += GameScreenGameSolved;
        GameManager.Instance.OnMLPGameFinished += MultiplayerGameFinished;
        GameManager.Instance.OnHintActivate += HintActivate;
        GameManager.Instance.OnHintDeactivate += HintDeactivate;

        Debug.LogError("No GameScreenEnableAnimation");
        // Subscribed with the GameManager events and removed in OnDisableImplEvrerel.
        HardwareInputManager.BackPressed += PauseHandler;
        base.OnEnableImplEvrerel();
    }

    public override void OnDisableImplEvrerel()
    {
        // Undoes the NeverSleep setting made on enable.
        Screen.sleepTimeout = SleepTimeout.SystemSetting; //allow device to sleep
        GameManager.Instance.OnGlyphStateChanged -= GlyphStateChanged;
        GameManager.Instance.OnGameSolved -= GameScreenGameSolved;
        GameManager.Instance.OnMLPGameFinished -= MultiplayerGameFinished;
        GameManager.Instance.OnHintActivate -= HintActivate;
        GameManager.Instance.OnHintDeactivate -= HintDeactivate;

        base.OnDisableImplEvrerel();
        HardwareInputManager.BackPressed -= PauseHandler;
    }
    /// <summary>
    /// The input is doubled, so the fade runs in two halves. With value 0.25 the puzzle and
    /// keyboard are at 0.5 and the rest at 0; with 0.75 the puzzle is at 1 and the rest at 0.5. The
    /// pause button is never faded.
    /// </summary>
    protected override void UpdateAnimation(float value)
    {
        value *= 2;
        _puzzleString.UpdateAlpha(Mathf.Clamp01(value));
        _keyboard.UpdateAlpha(Mathf.Clamp01(value));
        _hintButton.alpha = Mathf.Clamp01(value - 1);
        _timePanel.alpha = Mathf.Clamp01(value - 1);
        _leadPanelText.alpha = Mathf.Clamp01(value - 1);
    }

    /// <summary>
    /// Glyph changes repaint both views, which share the same glyph state.
    /// </summary>
    void GlyphStateChanged()
    {
        _keyboard.Repaint();
        _puzzleString.Repaint();
    }
    /// <summary>
    /// Hides all controls and, unless a main message is already showing, shows the result with
    /// earned coins and a share text.
    /// </summary>
    void GameScreenGameSolved()
    {
        _keyboard.gameObject.SetActive(false);
        _pauseButton.SetActive(false);
        _hintButton.SetActive(false);
        if (!Interface.IsMainMessageActive())
        {
            string textForFacebook = WTQUtils.PrepareTextForSharing(Localization.Localize("SHARE_SOLVED_FACEBOOK"));
            // Picks 0..9 to choose one of the DONE_MESSAGE_n texts.
            System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);
            int buttonsId = rnd.Next(10);

            if (GameManager.Instance.coinsearned.Count == 0)
                buttonsId = 0; //if no coins is earned then show 1 btn as on single mode
            
            // The button plays a sound, pops back one screen, clears messages and raises the
            // "done" alert trigger, in that order.
            Interface.ShowMessageWithCoinsAndSharing(GameManager.Instance.coinsearned.ToArray(), Localization.Localize("DONE_MESSAGE_" + buttonsId), textForFacebook, delegate()
            {
                SoundManager.Instance.PlayPosterPaper();
                Interface.PopScreen();
                Interface.DeactivateMessages();
                Interface.ShowAlertForTrigger("done");
            });

            // Pack 1 and games with no coins earned never show an interstitial; otherwise
            // Range(0,100) yields 0..99, and < makes interstitialPr of 100 values show it.
            if (GameManager.currentPack != 1 && GameManager.Instance.coinsearned.Count != 0)
            {
                int rndValue = UnityEngine.Random.Range(0, 100);
                if (rndValue < DataManager.interstitialPr)
                {
                    Interface.ShowInterstitial();
                }
            }
        }
    }

    /// <summary>
    /// Every hint type hides the hint button; only type 3 also hides the keyboard and asks the
    /// player to close the hint.
    /// </summary>
    void HintActivate(int hintType)
    {
        _hintButton.SetActive(false);
        if (hintType == 3)
        {
            Debug.LogError("HintActivate not implemented for type 3");
            _keyboard.SetActive(false);
            Interface.ShowMessage(Localization.Localize("CLOSE_HINT_MESSAGE"), delegate()
            {
                // CloseHint runs before the message is removed, the reverse of the order used in
                // OnEnableImplEvrerel.
                GameManager.Instance.CloseHint();
                Interface.DeactivateMainMessage();
            });

            // Refreshes the puzzle text, since the hint may have changed the quote or origin
            // strings.
            _puzzleString.UpdateStrings(GameManager.Instance.quoteString, GameManager.Instance.originString);
        }
    }

    /// <summary>
    /// Reverses HintActivate for every hint type.
    /// </summary>
    void HintDeactivate()
    {
        _hintButton.SetActive(true);
        _keyboard.SetActive(true);
    }
        
	/// <summary>
	/// The message text is picked from mlpState; a state outside the six cases leaves it empty.
	/// </summary>
	void MultiplayerGameFinished() 
	{
        _pauseButton.SetActive(false);
        _hintButton.SetActive(false);
		_keyboard.gameObject.SetActive(false);
		string message = string.Empty;

		switch (GameManager.Instance.mlpState) {
			case MLPGameState.LoseByDisconnected:
		       	message = Localization.Localize("LOSE_BY_DISCONNECTED_MESSAGE");
				break;
			case MLPGameState.LoseByResigned:
		       	message = Localization.Localize("LOSE_BY_RESIGNED_MESSAGE");
				break;
			case MLPGameState.LoseBySolve:
		       	message = Localization.Localize("LOSE_BY_SOLVE_MESSAGE");
				break;
			case MLPGameState.WinByDisconnected:
		       	message = Localization.Localize("WIN_BY_DISCONNECTED_MESSAGE");
				break;
			case MLPGameState.WinByResigned:
		       	message = Localization.Localize("WIN_BY_RESIGNED_MESSAGE");
				break;
			case MLPGameState.WinBySolve:
		       	message = Localization.Localize("WIN_BY_SOLVE_MESSAGE");
				break;
		}
		
        // The share text depends on MLPWon, not on mlpState.
        string textForFacebook = WTQUtils.PrepareTextForSharing(GameManager.Instance.MLPWon ? Localization.Localize("SHARE_WON_FACEBOOK") : Localization.Localize("SHARE_LOST_FACEBOOK"));

        Interface.ShowMessageWithCoinsAndSharing(GameManager.Instance.coinsearned.ToArray(), message, textForFacebook, delegate()
                                    {
		    SoundManager.Instance.PlayPosterPaper();
			// Returns to the root screen, while the single-player result pops only one screen.
			Interface.PopToRootScreen();
			Interface.DeactivateMessages();
		});
	}
}
