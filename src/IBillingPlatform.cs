/// <summary>
/// Store platform behind Billing; results come back through BillingHandler.
/// </summary>
public interface IBillingPlatform
{
	void getItemDetail(string itemID);
	void purchaseItem(string itemID);
	void restoreItems();
}
