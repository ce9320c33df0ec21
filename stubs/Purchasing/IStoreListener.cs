// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}
}
