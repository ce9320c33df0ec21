// Stand-in for the Zendesk SDK.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZendeskSDK
{
	public partial class ZDKRequests
	{
		public static void ShowRequestCreation() { throw new NotImplementedException(); }
		public static void ShowRequestList() { throw new NotImplementedException(); }
	}
}
