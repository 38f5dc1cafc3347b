/// <summary>
/// Contract for a store: loading products, restoring purchases and buying one by id.
/// </summary>
public interface IMarket
{
	bool hasStoreProducts { get; }
	string productIDUnlimitedRetries { get; }

	void InitStorePurchaseLoad();
	void RestorePurchases();
	void PurchaseProduct(string productID);
}
