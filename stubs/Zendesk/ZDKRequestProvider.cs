// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
using System;
using System.Collections;
using System.Linq;

namespace ZendeskSDK
{
	public partial class ZDKRequestProvider
	{
		internal static readonly ArrayList requests = new ArrayList();
		// While a test sets this, the fetch fails as without a network: an error and no list.
		public static bool offline;

		public static void GetAllRequests(Action<ArrayList, ZDKError> callback)
		{
			if (offline)
			{
				callback(null, new ZDKError { Description = "The Internet connection appears to be offline." });
				return;
			}
			callback(new ArrayList(requests.Cast<Hashtable>().Where(r => (string)r["requesterId"] == ZDKConfig.externalId).ToList()), null);
		}
	}
}
