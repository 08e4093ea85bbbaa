/*
 * Button swaps its "normal" and "pressed" child transforms: pressed is shown when a touch begins,
 * and normal comes back on end or lost focus. OnButtonDown fires when the press starts and
 * OnButtonClick fires on a click. CheckBox adds "on" and "off" child controls and flips them on
 * each click before the click callback runs.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class Button : Control
	{
		public delegate void OnClickDelegate(Button who);
		public OnClickDelegate OnButtonClick;
		public OnClickDelegate OnButtonDown;
		
		protected Transform normal;
		protected Transform pressed;

		public override void Awake()
		{
			base.Awake();
			
			// The lookup happens only when nothing was assigned earlier, so states set through
			// SetButtonStates before Awake are kept.
			if( normal == null )
				normal = transform.Find("normal");
			
			if( pressed == null )
				pressed = transform.Find("pressed");
			
			if( normal != null )
				normal.gameObject.SetActive(true);
			
			if( pressed != null )
				pressed.gameObject.SetActive(false);
		}
		
		public override void OnBegin (Vector2 pos)
		{
			if( normal != null )
				normal.gameObject.SetActive(false);
			
			if( pressed != null )
				pressed.gameObject.SetActive(true);
			
			// Fires after the visual swap, so handlers see the pressed state shown.
			if( OnButtonDown != null )
				OnButtonDown(this);
		}
		
		public override void OnEnd ()
		{
			if( normal != null )
				normal.gameObject.SetActive(true);
			
			if( pressed != null )
				pressed.gameObject.SetActive(false);
		}
		
		public override void OnLoseFocus()
		{
			if( normal != null )
				normal.gameObject.SetActive(true);
			
			if( pressed != null )
				pressed.gameObject.SetActive(false);
		}
		
		public override void OnClick (Vector2 pos)
		{
			if( OnButtonClick != null )
				OnButtonClick(this);
		}
		
		public void SetPressed(bool pressedState)
		{
			if(normal != null)
				normal.gameObject.SetActive(!pressedState);
			
			if(pressed != null)
				pressed.gameObject.SetActive(pressedState);
		}
		
		/// <summary>
		/// Replaces the state transforms; the previous ones are left in whatever active state they
		/// had.
		/// </summary>
		public void SetButtonStates(Transform extNormal, Transform extPressed)
		{
			normal = extNormal;
			pressed = extPressed;
			
			if(normal != null)
				normal.gameObject.SetActive(true);
			
			if(pressed != null)
				pressed.gameObject.SetActive(false);
		}
		
		//
		// Returns summed horizontal and vertical borders of the Sprite9 inside the button
		//
		public Vector2 SpriteBorder 
		{
			get 
			{
				// Borders come from the normal state's Sprite9; the result is zero when there is
				// no normal state or no Sprite9 on it.
				var sprite = normal == null ? null : normal.GetComponent<Sprite9>();
				
				if( sprite == null )
					return Vector2.zero;
				
				return new Vector2(sprite.BorderLeft + sprite.BorderRight,
													 sprite.BorderTop + sprite.BorderBottom );
			}
		}
	}
	
	public class CheckBox : Button
	{
		protected bool On = false;
		
		protected Control off;
		protected Control on;
		
		public override void Awake()
		{
			base.Awake();
			
			var offTransform = transform.Find("off");
			if(offTransform != null)
				off = offTransform.GetComponent<Control>();
			
			var onTransform = transform.Find("on");
			if(onTransform != null)
				on = onTransform.GetComponent<Control>();

			SetOn(false);
			mouseControl = true;
		}
		
		public override void OnClick (Vector2 pos)
		{
			// Toggling before base.OnClick means OnButtonClick handlers read the new value through
			// GetOn.
			SetOn(!On);
			
			base.OnClick(pos);
		}
		
		public bool GetOn()
		{
			return On;
		}
		
		public virtual void SetOn(bool val)
		{
			On = val;
			
			if( off != null )
				off.SetActive( !val );
			
			if( on != null )
				on.SetActive( val );
		}
	}
}
