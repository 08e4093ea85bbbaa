using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingHandler : MonoBehaviour {
	// Fields: item id, localized price with currency
	public void DetailsCallback(string msg)
	{
		// The message holds two fields, the item id and the localized price with currency.
		string[] items = processMessageString (msg);

		string itemId = items[0];
		string price = items[1];

		Billing.Instance.OnDetailsUpdated(itemId, price);
	}

	// Fields: item id, result code of the purchase
	public void PurchaseCallback(string msg)
	{
		string[] items = processMessageString (msg);

		string itemId = items [0];
		// The numeric result code is cast straight to PurchaseResult.
		int resultCode = Convert.ToInt16(items [1]);

		Billing.Instance.OnPurchaseItem (itemId, (Billing.PurchaseResult)resultCode);
	}

	// Fields: one item id per restored item
	public void RestoreCallback(string msg)
	{
		string[] items = processMessageString (msg);

		Billing.Instance.OnRestoreItems (items);
	}

	// Each field of the message is preceded by the number of space-separated words it holds
	private string[] processMessageString(string msg){
		// An empty or null message yields no fields.
		if (String.IsNullOrEmpty (msg)) {
			return new string[0];
		}

		// Example: "2 Item name 1 0" gives ["Item name", "0"]. Repeated spaces collapse, so words
		// are rejoined with single spaces.
		string[] raws = msg.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
		List<string> item = new List<string>();
		int i = 0;
		do {
			int count = Convert.ToInt16(raws[i]);
			item.Add( string.Join(" ", raws, i + 1, count) );
			i = i + count + 1;
		} while (i < raws.Length);
		
		return item.ToArray();
	}
}
