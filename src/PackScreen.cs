/*
 * Sets the packages state, sets the item count to the number of packs and builds the list under a
 * localised title; base enable runs first here, and Awake prepares the background.
 */
using UnityEngine;
using Evrerel.Interface;

public class PackScreen : SelectScreen
{
	SpriteBase _background;

	public override void OnEnableImplEvrerel() {
		base.OnEnableImplEvrerel();
		Application.targetFrameRate = 40;
		Interface.state = Interface.ViewState.PackageMenu;
		itemsCount = DataManager.Instance.PacksCount;
		FixUpdate(Localization.Localize("PACKAGES"));
	}
	
	public override void Awake ()
	{
		base.Awake ();
		_background = this.GetChild<SpriteBase>("Background");
		WTQUtils.PrepareBackground(_background, "main");
	}
}
