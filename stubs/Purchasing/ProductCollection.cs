// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
using System.Linq;

namespace UnityEngine.Purchasing
{
	public partial class ProductCollection
	{
		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; }

		internal Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}
}
