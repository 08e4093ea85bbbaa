using UnityEngine;
using System.Collections.Generic;

public class FlurryAgent : System.IDisposable
{
	/// <summary>
	/// Every call below goes through the Java class, so this wrapper only works on Android.
	/// </summary>
	private AndroidJavaClass cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
	
	private static FlurryAgent _instance;
	
	public static FlurryAgent Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FlurryAgent();
			}
			return _instance;
		}
	}
	
	
	/// <summary>
	/// Starts the session. This method is used to start Flurry analytics. Must be called before using Flurry.
	/// </summary>
	/// <param name='apiKey'>
	/// The API Key obtained from the Flurry Dashboard.
	/// </param>
	public void onStartSession (string apiKey)
	{
		// Flurry ties sessions to the current activity, which is read from UnityPlayer on each
		// call.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgent.CallStatic("onStartSession", currentActivity, apiKey);
			}
		}
	}
	
	/// <summary>
	/// Ends the session.
	/// </summary>
	public void onEndSession()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgent.CallStatic("onEndSession", currentActivity);
			}
		}

	}
	
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name='eventId'>
	/// User-defined identifier for this event. Maximum of 256 characters.
	/// </param>
	public void logEvent(string eventId)
	{
		cls_FlurryAgent.CallStatic("logEvent", eventId);
	}
	
	/// <summary>
	/// Sets the continue session millis.
	/// </summary>
	/// <param name='milliseconds'>
	/// Milliseconds a session can be inactive before a new session is started. Default 10 seconds.
	/// </param>
	public void setContinueSessionMillis(long milliseconds)
	{
		cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
	}
		
	/// <summary>
	/// Reports an error.
	/// </summary>
	/// <param name='errorId'>
	/// User-defined identifier for this error. Maximum of 256 characters.
	/// </param>
	/// <param name='message'>
	/// A human readable message.
	/// </param>
	/// <param name='errorClass'>
	/// Name of the class where the error occurs.
	/// </param>
	public void onError(string errorId, string message, string errorClass)
	{
		cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
	}
		
	/// <summary>
	/// Logs the page view.
	/// </summary>
	public void onPageView()
	{
		cls_FlurryAgent.CallStatic("onPageView");
	}
		
	/// <summary>
	/// Sets the log enabled.
	/// </summary>
	/// <param name='enabled'>
	/// Enabled flag.
	/// </param>
	public void setLogEnabled(bool enabled)
	{
		cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
	}
		
	/// <summary>
	/// Sets the user ID.
	/// </summary>
	/// <param name='userId'>
	/// User-defined identifier for user. Maximum of 256 characters.
	/// </param>
	public void setUserID(string userId)
	{
		cls_FlurryAgent.CallStatic("setUserID", userId);
	}
		
	/// <summary>
	/// Sets the age.
	/// </summary>
	/// <param name='age'>
	/// The age.
	/// </param>
	public void setAge(int age)
	{
		cls_FlurryAgent.CallStatic("setAge", age);
	}
		
	/// <summary>
	/// Sets the report location.
	/// </summary>
	/// <param name='reportLocation'>
	/// True when location is to be reported.
	/// </param>
	public void setReportLocation(bool reportLocation)
	{
		cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
	}
		
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name='eventId'>
	/// User-defined identifier for this event. Maximum of 256 characters.
	/// </param>
	/// <param name='parameters'>
	/// Parameters associated with this event.
	/// </param>
	public void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		// Each pair is copied into a Java HashMap via raw JNI put; a null dictionary throws here.
		using (AndroidJavaObject obj_HashMap = new AndroidJavaObject("java.util.HashMap"))
		{
			System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(obj_HashMap.GetRawClass(), "put",
				"(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			
			object[] args = new object[2];
			
			foreach (var p in parameters)
			{
				// Key and value are wrapped as Java strings, and those wrappers are disposed after
				// each put.
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", p.Key))
				{
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", p.Value))
					{
						args[0] = k;
						args[1] = v;
						
						AndroidJNI.CallObjectMethod(obj_HashMap.GetRawObject(), method_Put,
							AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			
			// The map must still be alive at this call; it is disposed when the using block ends.
			cls_FlurryAgent.CallStatic("logEvent", eventId, obj_HashMap);
		}
	}

    /// <summary>
    /// Only the Java class handle is released; the static Instance keeps pointing at this object.
    /// </summary>
    public void Dispose()
    {
        cls_FlurryAgent.Dispose();
    }
}
