/*
 * Builds and runs an about screen. On Awake it instantiates a back button and a localized title
 * from resources, and fills the credits, support and apps texts. It wires the support button to
 * log an analytics event and open a support email, and creates three app-link items under the
 * AppLinks child. The items are laid out in a centered horizontal row, once in Awake and again on
 * every OnLayout. While the control is enabled it listens for the hardware back key; both that key
 * and the back button play a click sound and pop the screen off the interface stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


using Evrerel.Interface;

public class AboutScreen : Control
{
    private SpriteBase _background;

    private Button _backButton;

    private SpriteText title;
    public SpriteText creditsText;
    public SpriteText supportText;
    public SpriteText ourappsText;

    public Button supportButton;

    public Control applinks;

    List<AppLinkItem> appItems = new List<AppLinkItem>();

    public AboutScreen()
    {

    }



    public override void Awake()
    {

        base.Awake();
        _backButton = ((GameObject)Instantiate(Resources.Load("Prefabs/BackButton"))).GetComponent<Button>();
        // Parenting to this transform keeps the button inside this control's hierarchy.
        _backButton.gameObject.transform.parent = transform;
        WTQUtils.SetButtonTitle(_backButton, "BACK");
        // The lambda drops the clicked-button argument, so the same BackHandler serves both this
        // button and the hardware back key.
        _backButton.OnButtonClick = (who) => BackHandler();

        GameObject titleTemplate = WTQUtils.CreateTemplate("Title");
        title = ((GameObject)Instantiate(titleTemplate)).GetComponent<SpriteText>();
        title.gameObject.transform.parent = transform;
        title.Text = Localization.Localize("About");
        SetActive(false);
        _background = this.GetChild<SpriteBase>("Background");
        WTQUtils.PrepareBackground(_background, "empty");

        // The %VERSION% placeholder in the localized credits is replaced with the version, a space
        // and the git hash.
        creditsText.Text = Localization.Localize("CREDITS").Replace("%VERSION%", Versions.Version + " " + Versions.GitHash);
        supportText.Text = Localization.Localize("SUPPORT");
        ourappsText.Text = Localization.Localize("OUR_APPS");

        supportButton.OnButtonClick = delegate(Button who)
        {
            FlurryAgent.Instance.logEvent("Support Mail");
            // Logs the analytics event before handing the support mail body and address to the
            // sharing service.
            Sharing.Instance.ShareEmail(WTQUtils.GetSupportMailBody(), null, "Support", "support@quotesgame.example");
        };

        GameObject appItemTemplate = WTQUtils.CreateTemplate("AppLinkItem");
        // All three items share one template and the AppLinks child as parent; the order of the
        // Add calls is their left-to-right order.
        Transform parent = this.GetChild<Control>("AppLinks").transform;
        appItems.Add(CreateAppItem(appItemTemplate, parent, "solarwalk"));
        appItems.Add(CreateAppItem(appItemTemplate, parent, "solarwalkfree"));
        appItems.Add(CreateAppItem(appItemTemplate, parent, "starwalk"));
        // Centering assumes every item has the width of the first, and needs at least one item.
        // For example, a 960 px screen at PixelScale 2 gives 480 units; three items of width 120
        // give sum 360 and spare 120, so the first item starts at shift 60.
        float sum = appItems.Count * appItems[0].DesignSize.x;
        float spare = Screen.width / PixelScale - sum;
        float shift = (spare)/2;

        for (int i = 0; i < appItems.Count; ++i)
        {
            // Each item's left border is set to the running shift, then shift moves by that item's
            // width, so the items sit edge to edge: with the numbers above they start at 60, 180
            // and 300.
            appItems[i].BorderMin.x = shift;
            shift += appItems[i].DesignSize.x;
        }
    }

    private AppLinkItem CreateAppItem(GameObject template, Transform parent, string tag)
    {
        AppLinkItem appItem = ((GameObject)Instantiate(template)).GetComponent<AppLinkItem>();
        appItem.transform.parent = parent;
        appItem.SetTag(tag);
        return appItem;
    }

    /// <summary>
    /// Repeats the centering from Awake so the row is recomputed on each layout pass; it relies on
    /// Awake having already filled appItems.
    /// </summary>
    public override void OnLayout()
    {
        base.OnLayout();
        float sum = appItems.Count * appItems[0].DesignSize.x;
        float spare = Screen.width / PixelScale - sum;
        float shift = (spare)/2;

        for (int i = 0; i < appItems.Count; ++i)
        {
            appItems[i].BorderMin.x = shift;
            shift += appItems[i].DesignSize.x;
        }
    }

    public override void OnEnableImplEvrerel()
    {

        Debug.Log("AboutScreen.OnEnableImplEvrerel");
        // Subscribing here and unsubscribing in OnDisableImplEvrerel keeps BackHandler attached
        // only while the screen is enabled; without the removal a hidden screen would still pop
        // the stack on a back press.
        HardwareInputManager.BackPressed += BackHandler;
    }

    public override void OnDisableImplEvrerel()
    {
        Debug.Log("AboutScreen.OnDisableImplEvrerel");
        HardwareInputManager.BackPressed -= BackHandler;
    }

    /// <summary>
    /// Shared by the back button and the hardware back key.
    /// </summary>
    void BackHandler()
    {
        Debug.Log("AboutScreen.BackHandler");
        SoundManager.Instance.PlaySimpleButton();
        Interface.PopScreen();
    }
}
