/*
 * HintScreen builds a back button, a title and three HintButtons from templates in Awake and
 * starts hidden. Each enable fills usage counts and prices from the current game state, makes hint
 * 3 clickable only in multiplayer, and starts a fade-in that Update advances. A bought hint or the
 * back action pops the screen. HintButton adds description, usage and price labels to a Button.
 */
using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// The usedTimes and price labels are filled by HintScreen on each enable.
/// </summary>
public class HintButton : Button
{
    public SpriteText description;
    //non zero only in single player mode for bought hints
    public SpriteText usedTimes;
    public SpriteText price;

    void Start()
    {
    }
    

    void Update()
    {
    }

    public override void OnLayout()
    {
        base.OnLayout();
    }

    /// <summary>
    /// Sums the nine-slice borders of the normal-state sprite; borders of 10, 10, 6 and 6 give (20,
    /// 12). Returns zero when there is no normal object or it has no Sprite9.
    /// </summary>
    public Vector2 GetBackgroundBorder()
    {
        Sprite9 sprite = (normal == null) ? null : normal.GetComponent<Sprite9>();
        
        if (sprite == null)
            return Vector2.zero;
        else
            return new Vector2(sprite.BorderLeft + sprite.BorderRight, sprite.BorderTop + sprite.BorderBottom);
    }
}

public class HintScreen : Control
{
    private HintButton _hint1Button;
    private HintButton _hint2Button;
    private HintButton _hint3Button;

    private Button _hintBackButton;

    private SpriteText title;

    /// <summary>
    /// Drives the staggered fade of the three hint buttons from 0 to 1.
    /// </summary>
    protected AnimatedFloat showAnimation = new AnimatedFloat();

    public override void Awake()
    {
        base.Awake();

        _hintBackButton = (Instantiate(Resources.Load("Prefabs/BackButton")) as GameObject).GetComponent<Button>();
        _hintBackButton.gameObject.transform.parent = transform;
        WTQUtils.SetButtonTitle( _hintBackButton, "BACK");
        _hintBackButton.OnButtonClick = delegate(Button who)
        {
            BackHandler();
        };

        GameObject titleTemplate = WTQUtils.CreateTemplate("Title");

        title = (Instantiate(titleTemplate) as GameObject).GetComponent<SpriteText>();
        title.gameObject.transform.parent = transform;
        title.Text = Localization.Localize("HINTS");

        GameObject hintButtonTemplate = WTQUtils.CreateTemplate("HintButton");

        // The hint number picks the image templates and localization keys and is passed to
        // MakeHint on click.
        _hint1Button = PrepareHintButton(1, hintButtonTemplate);
        _hint2Button = PrepareHintButton(2, hintButtonTemplate);
        _hint3Button = PrepareHintButton(3, hintButtonTemplate);

        // Starts hidden until the screen is pushed.
        SetActive(false);
    }

    private HintButton PrepareHintButton(int hint, GameObject hintButtonTemplate)
    {
        HintButton button = (Instantiate(hintButtonTemplate) as GameObject).GetComponent<HintButton>();

        //button.normal/disable/pressed is INVALID in HintButton script because not Sprite9 object
        //we just show/hide need objects in custom animation

        GameObject activeImageGo = Instantiate(WTQUtils.CreateTemplate("HintImage/Hint" + hint + "Image")) as GameObject;
        activeImageGo.transform.parent = button.transform;
        // OnEnableImplEvrerel finds the two images by these names to switch hint 3 between active
        // and inactive looks.
        activeImageGo.name = "activeimage";

        GameObject notActiveImageGo = WTQUtils.CreateTemplate("HintImage/Hint" + hint + "ImageInactive");
        // The inactive image is added only when its template exists.
        if (notActiveImageGo != null)
        {
            notActiveImageGo = Instantiate(notActiveImageGo) as GameObject;
            notActiveImageGo.transform.parent = button.transform;
            notActiveImageGo.name = "inactiveimage";
        }

        button.gameObject.name = "Hint" + hint + "Button";
        button.gameObject.transform.parent = transform;

        button.OnButtonClick = delegate(Button who)
        {
            Tutorial t = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
            // When the current quote has a tutorial and it rejects this action, the click is
            // ignored.
            if (t != null && !t.ActionCheck("hint" + hint + "_button pressed")) return;

            // The screen closes only when MakeHint accepts the hint; otherwise it stays open
            // without a sound.
            if (GameManager.Instance.MakeHint(hint))
            {
                SoundManager.Instance.PlaySimpleButton();
                Interface.PopScreen();
            }

        };

        button.description.Text = Localization.Localize("HINT" + hint + "_DESCRIPTION");
        return button;
    }

    public override void OnEnableImplEvrerel()
    {
        Application.targetFrameRate = 40;
        
        Interface.state = Interface.ViewState.HintScreen;

        GameState gameState = GameManager.Instance.gameState;

        // Without a game state, the labels keep whatever text they had before.
        if (gameState != null)
        {
            // m_hints[0] and m_hints[1] hold the use counts of hints 1 and 2; hint 3 shows no
            // count.
            _hint1Button.usedTimes.Text = Localization.Localize("USED_COUNT") + ": " + gameState.m_hints[0];
            _hint2Button.usedTimes.Text = Localization.Localize("USED_COUNT") + ": " + gameState.m_hints[1];
            _hint3Button.usedTimes.Text = string.Empty;
            _hint1Button.price.Text = Localization.Localize("PRICE") + ": " + gameState.GetHintPrice(1);
            _hint2Button.price.Text = Localization.Localize("PRICE") + ": " + gameState.GetHintPrice(2);
            _hint3Button.price.Text = Localization.Localize("PRICE") + ": " + gameState.GetHintPrice(3);
        }

        // Unity's object truth test, false if the button was destroyed.
        if (_hint3Button)
        {
            if (!GameManager.Instance.multiplayer)
            {
                //hint 3 become blocked for single player mode (if single - first player always closes his hint - same as in first variant)
                _hint3Button.GetComponent<Button>().enabled = false;
                // Disabling the Button component blocks clicks; swapping the images shows the
                // locked look.
                _hint3Button.transform.Find("inactiveimage").gameObject.SetActive(true);
                _hint3Button.transform.Find("activeimage").gameObject.SetActive(false);
            }
            else
            {
                //multiplayer enables hint 3
                _hint3Button.GetComponent<Button>().enabled = true;
                _hint3Button.transform.Find("activeimage").gameObject.SetActive(true);
                _hint3Button.transform.Find("inactiveimage").gameObject.SetActive(false);
            }
        }

        base.OnEnableImplEvrerel();

        // Animates from 0 (hidden) up to 1 (shown); StartAnimation takes the target first.
        showAnimation.StartAnimation(1.0f, 0.0f, Curve.NonLinear, 1.0f);
        HardwareInputManager.BackPressed += BackHandler;
        Debug.LogError("HintScreenEnableAnimation not implemented");
    }
    
    public override void OnDisableImplEvrerel()
    {
        base.OnDisableImplEvrerel();
        showAnimation.StopAnimation();
        // Resets the buttons to transparent so the next enable fades in from zero.
        UpdateAnimation(0);
        HardwareInputManager.BackPressed -= BackHandler;
    }
    
    public override void OnLayout()
    {
        // Centers hint 2 and places hints 1 and 3 one button height on either side, 8 units
        // closer. For a height of 400 and buttons of 100: hint 2 gets 150, hint 1 gets 58 and hint
        // 3 gets 242.
        _hint2Button.BorderMax.y = (get_size(true).y - _hint2Button.get_size(true).y) / 2;
        _hint1Button.BorderMax.y = _hint2Button.BorderMax.y - _hint1Button.get_size(true).y + 8;
        _hint3Button.BorderMax.y = _hint2Button.BorderMax.y + _hint3Button.get_size(true).y - 8;
    }

    public void Update()
    {
        // The game timer keeps running while the player chooses a hint.
        if (!GameManager.Instance.GameFinished)
            GameManager.Instance.AdvanceTime(Time.deltaTime);
        
        if (showAnimation.Processing)
        {
            showAnimation.Update(Time.deltaTime);
            UpdateAnimation(showAnimation.Current);
        }

    }

    void BackHandler()
    {
        Tutorial t = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
        if (t != null && !t.ActionCheck("hint_back_button pressed")) return;

        SoundManager.Instance.PlaySimpleButton();
        Interface.PopScreen();
    }
    
    /// <summary>
    /// The input is doubled and offset by 0.5 per button: hint 1 is fully shown at 0.5, hint 2
    /// fades between 0.25 and 0.75, and hint 3 fades between 0.5 and 1.
    /// </summary>
    protected void UpdateAnimation(float value)
    {
        value *= 2;
        _hint1Button.alpha = Mathf.Clamp01(value);
        _hint2Button.alpha = Mathf.Clamp01(value - 0.5f);
        _hint3Button.alpha = Mathf.Clamp01(value - 1f);
    }

}
