/*
 * A clickable message that ignores clicks for WaitSeconds after each time it is enabled, then
 * calls OnMessageClick; a share button is shown only when fbmessage is non-empty.
 */
using UnityEngine;
using Evrerel.Interface;
using System.Runtime.InteropServices;

public class Message : Button {
	public SpriteText MessageText;
	public Control visibleArea;
	public delegate void OnClickDelegate();
	public OnClickDelegate OnMessageClick;
	
	public Button fbButton;
	public string fbmessage;
	public float originalHeight;
	
	GCHandle _handle;
	
	public float WaitSeconds;
	
	private float showTime = 0;
	
	void Start () {
		Utils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
		// The handle holds this component and is kept for its lifetime; OnDestroy frees it.
		_handle = GCHandle.Alloc (this, GCHandleType.Normal); 
		if (fbButton != null)
			fbButton.OnButtonClick = ShareQuote;
		OnButtonClick += delegate( Button who ) {
    		// With WaitSeconds 2 and the message enabled at time 10, a click at time 11 is
    		// dropped.
    		if (Time.time - showTime < WaitSeconds) return;
			if (OnMessageClick != null) OnMessageClick();
		};
	}
	
	void OnDestroy() {
		if (_handle.IsAllocated)
			_handle.Free();
	}
	
	public override void OnEnableImplEvrerel() {
		if (fbButton != null) {
			if (fbmessage == null || fbmessage.Length == 0)
				fbButton.gameObject.SetActive(false);
			else
				fbButton.gameObject.SetActive(true);
		}
		
		// Each enable restarts the click delay.
		showTime = Time.time;
	}
	
	public void ShareQuote(Button sender)
	{
		Interface.Instance.Share();
	}
}
