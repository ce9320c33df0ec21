// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
using System.Collections;
using UnityEngine;

namespace ZendeskSDK
{
	public partial class ZDKConfig
	{
		internal static GameObject callbackObject;
		internal static string name, email, externalId, locale;
		internal static bool coppaEnabled, paused;
		internal static ContactConfig contactConfig = new ContactConfig();
		internal static Hashtable customFields = new Hashtable();

		public static void AuthenticateAnonymousIdentity(string name, string email, string externalId)
		{
			ZDKConfig.name = name;
			ZDKConfig.email = email;
			ZDKConfig.externalId = externalId;
		}

		// Answers of the native plugin arrive here; the stand-in has none and only logs them.
		public static void CallbackResponse(string results)
		{
			ZDKLogger.Log("callback: " + results);
		}

		public static void Initialize(GameObject gameObject)
		{
			callbackObject = gameObject;
		}

		public static void OnApplicationPause(bool pauseStatus)
		{
			paused = pauseStatus;
		}

		public static void SetContactConfiguration(ContactConfig config)
		{
			contactConfig = config;
		}

		public static void SetCoppaEnabled(bool enable)
		{
			coppaEnabled = enable;
		}

		public static void SetCustomFields(Hashtable customFields)
		{
			ZDKConfig.customFields = customFields;
		}

		public static void SetUserLocale(string locale)
		{
			ZDKConfig.locale = locale;
		}

		public partial class ContactConfig
		{
			internal string additionalInfo, requestSubject;
			internal string[] tags = new string[0];

			public ContactConfig WithAdditionalInfo(string info)
			{
				additionalInfo = info;
				return this;
			}

			public ContactConfig WithRequestSubject(string subject)
			{
				requestSubject = subject;
				return this;
			}

			public ContactConfig WithTags(string[] tags)
			{
				this.tags = tags;
				return this;
			}
		}
	}
}
