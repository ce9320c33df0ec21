// Stand-in for the Zendesk SDK.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZendeskSDK
{
	public partial class ZDKRequestProvider
	{
		public static void GetAllRequests(Action<ArrayList, ZendeskSDK.ZDKError> callback) { throw new NotImplementedException(); }
	}
}
