/*
 * Lazily creates one shared component that polls connectivity each frame: once the interval has
 * passed, no ping is pending and the network is reachable, it pings a fixed address and fires
 * InternetAvailableAction if the ping finishes within the waiting time. Finishing or timing out
 * both restart the interval, and ForceCheck or resuming from pause makes the next frame check
 * again.
 */
using UnityEngine;
using System;

public class InternetChecker : MonoBehaviour {
	const float timeLimit = 60.0f;
	const string pingAddress = "8.8.8.8";
	const float waitingTime = 2.0f;
	
	static InternetChecker _instance = null;
	public static InternetChecker Instance {
		get{
			if(_instance==null){
				var go = new GameObject();
				_instance = go.AddComponent<InternetChecker>();
				go.name = "InternetChecker";
			}
			return(_instance);
		}
	}
	
	bool InternetAvailable {
		get{
			return(Evrerel.Network.Reachability.NetworkReachability!=NetworkReachability.NotReachable);
		}
	}
	
	Ping ping;
	/// <summary>
	/// Starting at timeLimit lets the very first frame start a check.
	/// </summary>
	float lastTimeCheck = timeLimit,pingStartTime;
	public Action InternetAvailableAction;
	
	void Update () {
		lastTimeCheck+=Time.deltaTime;
		if(lastTimeCheck>timeLimit && ping==null && InternetAvailable){
			ping = new Ping(pingAddress);
			pingStartTime = Time.time;
		}
		if(ping!=null){		
			bool destroy = true;
			if(ping.isDone){
				lastTimeCheck = 0;
				if(InternetAvailableAction!=null){
					InternetAvailableAction();
				}
			}else if(Time.time-pingStartTime<waitingTime){
				destroy = false;
			}else{
				lastTimeCheck = 0;
			}
			if(destroy){
				ping.DestroyPing();
				ping = null;
			}
		}
	}
	
	public void ForceCheck(){
		lastTimeCheck = timeLimit;
	}
	
	public void OnApplicationPause(bool pause) {
		if(!pause){
			ForceCheck();
		}
	}
}
