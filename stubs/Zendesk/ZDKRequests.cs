// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
using System.Collections;

namespace ZendeskSDK
{
	public partial class ZDKRequests
	{
		// The player has no form to fill here: the ticket holds what the contact configuration says.
		public static void ShowRequestCreation()
		{
			var config = ZDKConfig.contactConfig;
			ZDKRequestProvider.requests.Add(new Hashtable {
				{ "requestId", (ZDKRequestProvider.requests.Count + 1).ToString() },
				{ "requesterId", ZDKConfig.externalId },
				{ "subject", config.requestSubject },
				{ "description", config.additionalInfo },
				{ "tags", config.tags },
				{ "customFields", ZDKConfig.customFields },
				{ "commentCount", 1 },
			});
			ZDKLogger.Log("request created: " + config.requestSubject);
		}

		public static void ShowRequestList()
		{
			ZDKLogger.Log("request list: " + ZDKRequestProvider.requests.Count + " request(s)");
		}
	}
}
