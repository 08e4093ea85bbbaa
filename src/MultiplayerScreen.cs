/*
 * Shows the multiplayer waiting screen with a status text and a back button, and starts
 * matchmaking through GameCenterManager.
 */
using UnityEngine;

using Evrerel.Interface;

public class MultiplayerScreen : Control
{
    public SpriteText stateText;

    Button _mlpBackButton;

    float characterSize = 40;

    // Use this for initialization
    void Awake()
    {
        base.Awake();

        // The back button is built from a prefab and parented under this screen's transform.
        _mlpBackButton = ((GameObject)Instantiate(Resources.Load("Prefabs/BackButton"))).GetComponent<Button>();
        _mlpBackButton.gameObject.transform.parent = transform;
        WTQUtils.SetButtonTitle(_mlpBackButton, "BACK");


        stateText.Text = Localization.Localize("SEARCHINGFORGAMES");
        _mlpBackButton.OnButtonClick = delegate(Button who)
        {
            // Detaches Interface.OnQuotesReloaded from DataManager before returning to the root
            // screen.
            DataManager.Instance.OnQuotesReloaded -= Interface.OnQuotesReloaded;
            Interface.PopToRootScreen();
        };

        // Hidden until OnEnableImplEvrerel shows it.
        _mlpBackButton.SetActive(false);
        SetActive(false);
    }

    public override void OnEnableImplEvrerel()
    {
        Interface.state = Interface.ViewState.MultiplayerScreen;

        stateText.Text = Localization.Localize("QUOTESYNCING");

        Application.targetFrameRate = 40; //Less consumption when waiting for quote status

        _mlpBackButton.SetActive(true);
    }


    //This one actually starts everything
    public void StartMatchMaker()
    {
        stateText.Text = Localization.Localize("SEARCHINGFORGAMES");
        // In the macOS editor, matchmaking is skipped and this side starts as server at once.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            GameCenterManager.Instance.onStartMatch(true);
        }
        else
        {
            GameCenterManager.Instance.FindMatch(); //call to open match maker view
        }
    }

    public void StartMatch()
    {
        stateText.Text = Localization.Localize("CONNECTING");
    }
}
