/*
 * Turns each string result into a Sharing.SharingResult and forwards it to the matching method on
 * the sharing field, logging the callback name first; the store callback forwards without a
 * result.
 */
using UnityEngine;

// This align the callbacks coming from native code to the C# Scripting Engine
public class SharingDispatcher : MonoBehaviour
{
	/// <summary>
	/// Every callback dereferences this field, so it must be set before any callback arrives.
	/// </summary>
	public Sharing sharing;
	
	public void SharingEmailCallback(string result)
	{
		Debug.Log ("SharingEmailCallback");
		// The string must hold an integer in Int16 range, so "1" becomes the enum value 1;
		// non-numeric text throws FormatException and null gives 0.
		sharing.SharingEmailCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void SharingTwitterCallback(string result)
	{
		Debug.Log ("SharingTwitterCallback");
		sharing.SharingTwitterCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void SharingFacebookCallback(string result)
	{
		Debug.Log ("SharingFacebookCallback");
		sharing.SharingFacebookCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void SharingInstagramCallback(string result)
	{
		Debug.Log ("SharingInstagramCallback");
		sharing.SharingInstagramCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void SharingGalleryCallback(string result)
	{
		Debug.Log ("SharingGalleryCallback");
		sharing.SharingGalleryCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void SharingActivityCallback(string result)
	{
		Debug.Log ("SharingActivityCallback");
		sharing.SharingActivityCallback ((Sharing.SharingResult)System.Convert.ToInt16 (result));
	}
	
	public void OpenStoreCallback(string result)
	{
		Debug.Log ("OpenStoreCallback");
		// The result string is ignored here.
		sharing.OpenStoreCallback();
	}
}
