using UnityEngine;
using Evrerel.Interface;

public class LevelScreen : SelectScreen
{
	public override void OnEnableImplEvrerel() {
		Application.targetFrameRate = 40;
		Interface.state = Interface.ViewState.LevelMenu;
		// The item count must be set before FixUpdate, which builds the level list from it.
		itemsCount = DataManager.Instance.PackQuoteIDs(GameManager.currentPack).Count;
		FixUpdate(DataManager.Instance.GetPackTitle(GameManager.currentPack));
		base.OnEnableImplEvrerel();
	}
}
