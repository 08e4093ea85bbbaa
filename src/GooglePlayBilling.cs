using UnityEngine;

public class GooglePlayBilling : IBillingPlatform {
	private GameObject go;
    private AndroidJavaObject BillingPlugin;
	/// <summary>
	/// The plugin is told this name as the callback receiver, so it must match the GameObject's
	/// name.
	/// </summary>
	private string gameObjectName = "BillingGameObject";

    // Constructor
    public GooglePlayBilling()
    {
        //Create GameObject that receives the callbacks from the Java plugin
		if (go == null)
        {
            go = new GameObject();
            go.name = gameObjectName;
            //attach our handler script
            BillingHandler bHandler = go.AddComponent<BillingHandler>();
            // The handler object survives scene loads, so plugin callbacks keep a receiver.
            MonoBehaviour.DontDestroyOnLoad(go);
        }
		
        //Store reference to Android Java class to get instance
        using (AndroidJavaClass jc = new AndroidJavaClass("com.renranix.common.GooglePlayBilling"))
        {
            // Callbacks are registered on this shared plugin instance right after it is fetched.
            BillingPlugin = jc.CallStatic<AndroidJavaObject>("getInstance");
        }
		
		// Setting Callbacks
		BillingPlugin.Call ("SetDetailsCallback", new object[] { gameObjectName, "DetailsCallback" });
		// Each registered name must match a public BillingHandler method.
		BillingPlugin.Call ("SetPurchaseCallback", new object[] { gameObjectName, "PurchaseCallback" });
		BillingPlugin.Call ("SetRestoreCallback", new object[] { gameObjectName, "RestoreCallback" });
    }
	
	public void Init(string base64PublicKey)
	{
		//Call init function, giving it the current activity and the pub key
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The plugin needs the current activity along with the base64 key.
                BillingPlugin.Call("Init", new object[] { jo, base64PublicKey });
            }
        }
	}

	public void getItemDetail(string itemID){
        BillingPlugin.Call("queryDetailsForItem", new object[] { itemID });
	}

	public void purchaseItem(string itemID){
        BillingPlugin.Call("purchaseItem", new object[] { itemID });
	}

	public void restoreItems(){
        BillingPlugin.Call("restoreItems");
	}

	public void setItemsConsumable(string itemIDs){
		BillingPlugin.Call ("setItemsConsumable", itemIDs);
	}
}
