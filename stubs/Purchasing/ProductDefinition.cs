// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
	}
}
