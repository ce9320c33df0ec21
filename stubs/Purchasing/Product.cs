// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The stand-in store has no price list: a zero price in no currency (ISO 4217 "XXX").
			metadata = new ProductMetadata("¤0.00", definition.id, string.Empty, "XXX", 0m);
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}
}
