// Stand-in for the Zendesk SDK.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZendeskSDK
{
	public partial class ZDKError
	{
		public string Description;
	}
}
