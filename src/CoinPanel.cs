/*
 * Shows the player's gold and opens the shop screen on tap, pausing any tutorial first; Awake
 * subscribes to gold changes and OnDestroy unsubscribes.
 */
using UnityEngine;

using Evrerel.Interface;

public class CoinPanel:MonoBehaviour {
	public SpriteText coinValue;
	
	void Awake() {
		WTQPlayer.Instance.OnGoldChanged += GoldChanged;
		GoldChanged();
 		
		Button button = gameObject.GetComponent<Button>();
		button.OnButtonClick = delegate(Button x) { 
            Interface.Tutorial.PauseTutorial();
			SoundManager.Instance.PlayPressedCoins();
            Interface.PushScreen(Interface.ViewState.ShopScreen);  
		};
	}
	
	void OnDestroy() {
		WTQPlayer.Instance.OnGoldChanged -= GoldChanged;
	}
	
	private void GoldChanged() {
		coinValue.Text = WTQPlayer.Instance.gold.ToString();
	}
}
