/*
 * Simulates billing without a store by feeding BillingHandler messages in its count-prefixed
 * format. Each item gets a fixed price, purchases succeed after 0.3 seconds, and restore reports
 * one fixed item.
 */
using System.Collections;
using UnityEngine;

public class UnityEditorTestBilling : IBillingPlatform {
	private GameObject go;
	BillingHandler bHandler;

    // Constructor
    public UnityEditorTestBilling()
    {
		//Create GameObject that receives the simulated callbacks
		if (go == null) {
			go = new GameObject ();
			go.name = "BillingGameObject";
			//attach our handler script
			bHandler = go.AddComponent<BillingHandler>();
			MonoBehaviour.DontDestroyOnLoad (go);
		}
    }

    public void Init(string base64PublicKey)
    {

    }

    public void getItemDetail(string itemID)
    {
		string[] item = itemID.Split (' ');
		foreach (string i in item) {
			// Each id is sent as "1 id 1 TestPrice", which parses into the two fields id and
			// TestPrice.
			bHandler.DetailsCallback (1 + " " + i + " " + 1 + " TestPrice ");
		}
    }

    public void purchaseItem(string itemID)
    {
        bHandler.StartCoroutine(StoreAnswer(itemID));
    }

    private IEnumerator StoreAnswer( string itemID) {
        yield return new WaitForSeconds(0.3f);
        // Result code 0 parses to Purchased.
        bHandler.PurchaseCallback(1 + " " + itemID + " " + 1 + " 0");
        yield return null;
    }

    public void restoreItems()
    {
        bHandler.StartCoroutine(RestoreAnswer());
    }

    private IEnumerator RestoreAnswer()
    {
        yield return new WaitForSeconds(0.3f);
        bHandler.RestoreCallback(1 + " " + "sw2.RED_planet");
        yield return null;
    }
}
