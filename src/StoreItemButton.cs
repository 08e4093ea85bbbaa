/*
 * A Button with coin, price and picture slots that ShopPanel fills; ActiveState only stores a
 * flag.
 */
using UnityEngine;
using Evrerel.Interface;

public class StoreItemButton : Button
{
	public SpriteText coins;

	public SpriteText price;

	public SpriteBase picture;

	private bool _activeState = true;

	public bool ActiveState {
		get {
			return this._activeState;
		}
		set {
			this._activeState = value;
		}
	}
}
