// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial class StandardPurchasingModule : IPurchasingModule, IGooglePlayConfiguration, IAppleExtensions, IExtensionProvider
	{
		internal string storeName = GooglePlay.Name;
		internal string publicKey;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}

		public void SetPublicKey(string key)
		{
			publicKey = key;
		}

		// Nothing was ever paid here, so there is nothing to restore.
		public void RestoreTransactions(System.Action<bool> callback)
		{
			callback(true);
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}
	}
}
