// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
using System;
using System.Collections;
using System.Linq;

namespace ZendeskSDK
{
	public partial class ZDKRequestProvider
	{
		internal static readonly ArrayList requests = new ArrayList();

		public static void GetAllRequests(Action<ArrayList, ZDKError> callback)
		{
			callback(new ArrayList(requests.Cast<Hashtable>().Where(r => (string)r["requesterId"] == ZDKConfig.externalId).ToList()), null);
		}
	}
}
