// Stand-in for the Zendesk SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZendeskSDK
{
	public partial class ZDKConfig
	{
		public static void AuthenticateAnonymousIdentity(string name, string email, string externalId) { throw new NotImplementedException(); }
		public static void CallbackResponse(string results) { throw new NotImplementedException(); }
		public static void Initialize(GameObject gameObject) { throw new NotImplementedException(); }
		public static void OnApplicationPause(bool pauseStatus) { throw new NotImplementedException(); }
		public static void SetContactConfiguration(ZendeskSDK.ZDKConfig.ContactConfig config) { throw new NotImplementedException(); }
		public static void SetCoppaEnabled(bool enable) { throw new NotImplementedException(); }
		public static void SetCustomFields(Hashtable customFields) { throw new NotImplementedException(); }
		public static void SetUserLocale(string locale) { throw new NotImplementedException(); }
		public partial class ContactConfig
		{
			public ContactConfig() { throw new NotImplementedException(); }
			public ZendeskSDK.ZDKConfig.ContactConfig WithAdditionalInfo(string info) { throw new NotImplementedException(); }
			public ZendeskSDK.ZDKConfig.ContactConfig WithRequestSubject(string subject) { throw new NotImplementedException(); }
			public ZendeskSDK.ZDKConfig.ContactConfig WithTags(string[] tags) { throw new NotImplementedException(); }
		}
	}
}
