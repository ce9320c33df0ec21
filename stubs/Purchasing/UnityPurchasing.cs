// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public abstract partial class UnityPurchasing
	{
		// Off unless a test sets it: then a purchase is paid and goes to ProcessPurchase.
		public static bool testPurchasesPaid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var store = new Store(listener, builder);
			// Unity IAP answers later, asynchronously; this stub calls back at once.
			listener.OnInitialized(store, store.module);
		}

		class Store : IStoreController
		{
			readonly IStoreListener listener;
			internal readonly StandardPurchasingModule module;
			readonly List<Product> pending = new List<Product>();
			int transactions;

			internal Store(IStoreListener listener, ConfigurationBuilder builder)
			{
				this.listener = listener;
				module = (StandardPurchasingModule)builder.Configure<IGooglePlayConfiguration>();
				products = new ProductCollection(builder.products.Select(d => new Product(d)).ToArray());
			}

			public ProductCollection products { get; }

			public void ConfirmPendingPurchase(Product product)
			{
				pending.Remove(product);
			}

			public void InitiatePurchase(string productId)
			{
				var product = products.WithID(productId);
				if (product == null)
				{
					listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!testPurchasesPaid)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = "test." + ++transactions;
				product.receipt = JsonConvert.SerializeObject(new { Store = module.storeName, TransactionID = product.transactionID, Payload = product.definition.storeSpecificId });
				pending.Add(product);
				// The result is ignored, unlike Unity IAP: the product stays pending until
				// ConfirmPendingPurchase.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
