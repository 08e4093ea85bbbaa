using Evrerel.Interface;

/// <summary>
/// The OK/Cancel dialog driven by Interface.ShowDialog: each button calls its delegate, and the
/// delegates ShowDialog sets hide the dialog.
/// </summary>
public class MessageWithButtons : Control
{
	public SpriteText MessageText;
	public Button okButton;
	public Button cancelButton;
	public Message.OnClickDelegate OnOKClicked;
	public Message.OnClickDelegate OnCancelClicked;

	void Start()
	{
		okButton.OnButtonClick = delegate(Button who) {
			if (OnOKClicked != null) OnOKClicked();
		};
		cancelButton.OnButtonClick = delegate(Button who) {
			if (OnCancelClicked != null) OnCancelClicked();
		};
	}
}
