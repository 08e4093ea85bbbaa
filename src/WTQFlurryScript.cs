using UnityEngine;

public class WTQFlurryScript : FlurryScript
{
	public WTQFlurryScript()
	{
		// Set in the constructor, so the key is present before any Unity callback runs.
		ApiKey = "YOUR_FLURRY_API_KEY";
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
