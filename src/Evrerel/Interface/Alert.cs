/*
 * Shows a modal alert box whose title, text and Ok/Cancel labels are SpriteText children located
 * in Awake. Ok and Cancel clicks raise OnAlert with the clicked button and then hide the panel. A
 * click delivered to the panel itself raises OnAlert with null and leaves it shown. Awake must run
 * before OkTitle is used, because InitTitles fills the label arrays there. Rects centres the Box
 * control on the main display, using its last laid-out pixel size and the progress stored by
 * UpdateAppearanceProgress.
 */
using System;
using UnityEngine;
using RectInfo = RectsManager.RectInfo;

namespace Evrerel.Interface
{
	public class Alert : Panel
	{
		/// <summary>
		/// Sent when alert received a Ok or Cancel event.
		/// </summary>
		public System.Action<Button> OnAlert;
		
		//
		// View Components
		//
		SpriteText AlertTitle;
		SpriteText AlertText;
		Button ButtonOk, ButtonCancel;
		Control boxControl;
		SpriteText[] buttonOkTitles;
		SpriteText[] buttonCancelTitles;
				
		//
		// Interface
		//
		public override void Awake ()
		{
			base.Awake();
			
			var alertTitle = Utils.FindChildRecursively(transform, "AlertTitle");
			if( alertTitle != null )
				AlertTitle = alertTitle.GetComponent<SpriteText>();
			
			var alertText = Utils.FindChildRecursively(transform, "AlertText");
			if( alertText != null )
				AlertText = alertText.GetComponent<SpriteText>();
			
			InitTitles();
			
			var buttonOk = Utils.FindChildRecursively(transform, "ButtonOk");
			if(buttonOk != null)
			{
				ButtonOk = buttonOk.GetComponent<Button>();
				if(ButtonOk != null)
				{
					// OnAlert runs before SetActive(false), so subscribers still see the alert
					// active.
					ButtonOk.OnButtonClick = delegate(Button obj) {
						if(OnAlert != null)
						{
							OnAlert(ButtonOk);
						}
						
						SetActive(false);
					};
				}
			}
			
			// Unlike Ok, which is found by a recursive name search, Cancel and Box come from fixed
			// paths.
			var ButtonCancelTransform = base.transform.Find("Box/ButtonCancel");
			if(ButtonCancelTransform != null)
			{
				ButtonCancel = ButtonCancelTransform.GetComponent<Button>();
				if(ButtonCancel != null)
				{
					ButtonCancel.OnButtonClick = delegate(Button obj) {
						if(OnAlert != null)
						{
							OnAlert(ButtonCancel);
						}
						
						SetActive(false);
					};
				}
			}
			
			var boxControlTransform = base.transform.Find("Box");
			if(boxControlTransform != null)
			{
				boxControl = boxControlTransform.GetComponent<Control>();
			}
			
			// The field is set directly rather than through MouseControl; Control.OnEnable, which
			// Unity runs after Awake, then registers the panel with MouseManager.
			mouseControl = true;
		}
		
		/// <summary>
		/// A null argument lets subscribers tell a click on the panel apart from Ok and Cancel.
		/// </summary>
		public override void OnClick(Vector2 pos)
		{
			if( OnAlert != null )
				OnAlert( null );
		}
		
		public string Title
		{
			set
			{
				if( AlertTitle == null )
					return;
				
				AlertTitle.Text = value;
			}
			
			get
			{
				if( AlertTitle == null )
					return null;
				
				return AlertTitle.Text;
			}
		}
		
		public string Text
		{
			set
			{
				if( AlertText == null )
					return;
				
				AlertText.Text = value;
			}
			
			get
			{
				if( AlertText == null )
					return null;
				
				return AlertText.Text;
			}
		}
		
		// предполагается, что каждый бутон состоит из двух стейтов:
		// обычный и нажатый и что оба стейта имеют свой spriteText
		void InitTitles()
		{
			// Slot 0 holds the normal-state label and slot 1 the pressed one. The Cancel array is
			// created if either state exists, leaving the slot of a missing state null. It stays
			// null when neither state exists.
			if(buttonOkTitles == null || buttonCancelTitles == null)
			{
				buttonOkTitles = new SpriteText[2];
				
				var buttonOkTransform = base.transform.Find("Box/ButtonOk/normal");
				buttonOkTitles[0] = buttonOkTransform.GetComponent<SpriteText>();
				
				buttonOkTransform = base.transform.Find("Box/ButtonOk/pressed");
				buttonOkTitles[1] = buttonOkTransform.GetComponent<SpriteText>();
				
				var cancelState = base.transform.Find("Box/ButtonCancel/normal");
				var cancelStatePressed = base.transform.Find("Box/ButtonCancel/pressed");
				
				if(cancelState != null || cancelStatePressed != null)
				{
					buttonCancelTitles = new SpriteText[2];
					
					if(cancelState!= null)
						buttonCancelTitles[0] = cancelState.GetComponent<SpriteText>();
					
					if(cancelStatePressed != null)
						buttonCancelTitles[1] = cancelStatePressed.GetComponent<SpriteText>();
				}
			}
		}

		/// <summary>
		/// The setter writes both states, so the label is the same while the button is pressed; the
		/// getter reads the normal state.
		/// </summary>
		public string OkTitle
		{
			set
			{
				buttonOkTitles[0].Text = value;
				buttonOkTitles[1].Text = value;
			}
			
			get
			{
				return buttonOkTitles[0].Text;
			}
		}

		/// <summary>
		/// Does nothing, or returns null, when no Cancel state children were found.
		/// </summary>
		public string CancelTitle
		{
			set
			{
				if( buttonCancelTitles == null )
					return;
				
				buttonCancelTitles[0].Text = value;
				buttonCancelTitles[1].Text = value;
			}
			
			get
			{
				if( buttonCancelTitles == null )
					return null;
				
				return buttonCancelTitles[0].Text;
			}
		}
		//
		// Panel
		//
		public override bool NeedRedraw (float animationState)
		{
			return true;
		}
		
		float _appearanceProgress;
		public override void UpdateAppearanceProgress (float animationState)
		{
			_appearanceProgress = animationState;
		}
		
		public override RectInfo[] Rects ()
		{
			// This is the pixel size from the Box control's last Layout. For example, a rendering
			// width of 1080 and a box width of 600 give x = (1080 - 600) / 2 = 240.
			var boxSize = boxControl.get_size(false);
			
			float x = (Display.main.renderingWidth - boxSize.x) / 2.0f;
			float y = (Display.main.renderingHeight - boxSize.y) / 2.0f;
			
			return new RectInfo[] { new RectInfo(x, y, boxSize.x, boxSize.y, _appearanceProgress) };
		}
	}
}
