using UnityEngine;

/// <summary>
/// Turns the device's hardware keys into events; Update must be called once a frame.
/// </summary>
public class HardwareInputManager
{
	public delegate void EventHardwareInputManagerHandler();

	/// <summary>
	/// Raised when the back key (Escape) goes down.
	/// </summary>
	public static event EventHardwareInputManagerHandler BackPressed;

	public static void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && BackPressed != null)
			BackPressed();
	}
}
