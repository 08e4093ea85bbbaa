/*
 * Starts a Flurry session with location reporting on Awake, ends it on pause or quit, and restarts
 * it with ApiKey on resume.
 */
using UnityEngine;

public class FlurryScript : MonoBehaviour 
{
	public string ApiKey { get; set; }
	
	void Awake ()
	{
		FlurryAgent.Instance.setReportLocation(true);
		FlurryAgent.Instance.onStartSession (ApiKey);
	}
	
	public void OnApplicationPause (bool pause) 
	{		
		if (pause)
			FlurryAgent.Instance.onEndSession();
		else
			FlurryAgent.Instance.onStartSession (ApiKey);
	}
	
	public void OnApplicationQuit () 
	{
		FlurryAgent.Instance.onEndSession();
	}
}
