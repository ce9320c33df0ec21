// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial class ProductMetadata
	{
		internal ProductMetadata(string priceString, string title, string description, string currencyCode, decimal price)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			localizedPrice = price;
		}

		public string isoCurrencyCode { get; }
		public string localizedDescription { get; }
		public decimal localizedPrice { get; }
		public string localizedPriceString { get; }
		public string localizedTitle { get; }
	}
}
