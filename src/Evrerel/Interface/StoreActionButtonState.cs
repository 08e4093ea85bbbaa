namespace Evrerel.Interface
{
    //
	// StoreActionButtonState
	//
	// Defines possible states for a store action item based on the user's
	// relationship to the product as determined by the implementor. The possible
	// states are:
	//  -   Undefined
	//  -   Buy
	//  -   Wait
	//  -   Download
	//  -   Pause
	//  -   Open
	//
	public enum StoreActionButtonState {
	    /// <summary>
	    /// Undefined is the zero value, so an unassigned state reads as Undefined.
	    /// </summary>
	    Undefined,
		Buy,
		Wait,
		Download,
		Pause,
		Open
	}
}
