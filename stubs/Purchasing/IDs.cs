// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public partial class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores)
				storeIds[store] = id;
		}

		internal string ForStore(string store)
		{
			string id;
			return storeIds.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return storeIds.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
