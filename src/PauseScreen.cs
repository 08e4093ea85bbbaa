/*
 * Pause menu with three buttons cloned from the MenuButton template. Resume pops this screen and
 * continues the tutorial, level select pops back to the level menu, and main menu pops to the root
 * screen. Enabling records the pause state before the base starts the show animation. OnLayout
 * stacks the buttons around the vertical centre, and UpdateAnimation fades them in one after
 * another.
 */
using UnityEngine;
using Evrerel.Interface;

public class PauseScreen : ScreenPanel {

  private Button _resumeButton;
  private Button _levelSelectButton;
  private Button _mainMenuButton;
  private SpriteBase _background;

  protected override void Awake() {
    this._background = this.GetChild<SpriteBase>("Background", false);
    WTQUtils.PrepareBackground(this._background, "pause");

    GameObject template = WTQUtils.CreateTemplate("MenuButton");
    this._resumeButton = (Instantiate(template) as GameObject).GetComponent<Button>();
    if (this._resumeButton) {
      WTQUtils.SetButtonTitle(this._resumeButton, "RESUME");
      this._resumeButton.gameObject.transform.parent = transform;
      this._resumeButton.OnButtonClick = delegate (Button who) {
        SoundManager.Instance.PlaySimpleButton();
        Interface.PopScreen();
        Interface.Tutorial.ContinueTutorial();
      };
    }

    this._levelSelectButton = (Instantiate(template) as GameObject).GetComponent<Button>();
    if (this._levelSelectButton) {
      WTQUtils.SetButtonTitle(this._levelSelectButton, "LEVELSELECT");
      this._levelSelectButton.gameObject.transform.parent = transform;
      this._levelSelectButton.OnButtonClick = delegate (Button who) {
        SoundManager.Instance.PlaySimpleButton();
        Interface.PopToScreen(Interface.ViewState.LevelMenu);
      };
    }

    this._mainMenuButton = (Instantiate(template) as GameObject).GetComponent<Button>();
    if (this._mainMenuButton) {
      WTQUtils.SetButtonTitle(this._mainMenuButton, "MAINMENU");
      this._mainMenuButton.gameObject.transform.parent = transform;
      this._mainMenuButton.OnButtonClick = delegate (Button who) {
        SoundManager.Instance.PlaySimpleButton();
        Interface.PopToRootScreen();
      };
    }

    // The base Awake runs last, once the buttons exist, and it deactivates the panel.
    base.Awake();
  }

  public override void OnEnableImplEvrerel() {
    // The same 40 frames a second that every screen sets.
    Application.targetFrameRate = 40;
    Interface.state = Interface.ViewState.PauseMenu;
    base.OnEnableImplEvrerel();
  }

  public override void OnLayout() {
    // Level select is centred: a panel height of 600 and a button height of 80 give 260. Resume is
    // placed 72 one way and main menu 72 the other, so neighbouring buttons overlap by 8.
    this._levelSelectButton.BorderMax.y = (get_size(true).y - this._levelSelectButton.get_size(true).y) / 2;

    this._resumeButton.BorderMax.y = this._levelSelectButton.BorderMax.y - this._resumeButton.get_size(true).y + 8;
    this._mainMenuButton.BorderMax.y = this._levelSelectButton.BorderMax.y + this._mainMenuButton.get_size(true).y - 8;
  }

  protected override void UpdateAnimation(float value) {
    // Doubling the value staggers the fades. Resume is fully shown at 0.5, level select fades in
    // from 0.25 to 0.75, and main menu from 0.5 to 1.
    value *= 2;
    this._resumeButton.alpha = Mathf.Clamp01(value);
    this._levelSelectButton.alpha = Mathf.Clamp01(value - 0.5f);
    this._mainMenuButton.alpha = Mathf.Clamp01(value - 1.0f);
  }
}
