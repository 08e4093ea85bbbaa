// Stand-in for the AppsFlyer Unity plug-in (not the real one): logs what it is asked.
using UnityEngine;

public class AppsFlyer {
	public static void trackAppLaunch() {
		Debug.Log("AppsFlyer.trackAppLaunch");
	}
}
