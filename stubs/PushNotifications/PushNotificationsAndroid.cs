// Stand-in for the Android push-notification plug-in (not the real one): logs that it started; no push ever arrives.
using System.Collections;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour {
	public delegate void PushAcceptedHandler(IDictionary payload);

#pragma warning disable CS0067 // no push arrives here
	public event PushAcceptedHandler OnPushAccepted;
#pragma warning restore CS0067

	void Start() {
		Debug.Log("PushNotificationsAndroid started (no pushes arrive)");
	}
}
