// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}

	public partial class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		readonly StandardPurchasingModule module;

		ConfigurationBuilder(StandardPurchasingModule module)
		{
			this.module = module;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition(id, storeIDs.ForStore(module.storeName) ?? id, type));
			return this;
		}

		public T Configure<T>()
		{
			return (T)(object)module;
		}

		/// <summary>
		/// Ignores rest, unlike Unity IAP, which uses every module given.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder((StandardPurchasingModule)first);
		}
	}
}
