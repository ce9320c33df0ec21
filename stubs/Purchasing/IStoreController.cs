// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial interface IStoreController
	{
		ProductCollection products { get; }
		void ConfirmPendingPurchase(Product product);
		void InitiatePurchase(string productId);
	}
}
