/*
 * Wraps the Zendesk support SDK for a Unity scene object. On a device, Awake initializes the SDK
 * and publishes the static instance, and pause events and native callback strings are passed on to
 * ZDKConfig. The static entry points fetch the user's requests through
 * ZDKRequestProvider.GetAllRequests. Depending on the method, they report whether any requests or
 * new replies exist, or they open the request list or the ticket form. knownCommentCount is shared
 * state: each fetch recomputes the total comment count, and opening the list saves that total to
 * Storage as the baseline later checks compare against. In the editor, each public method does
 * nothing or reports false.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using System.Linq;
using ZendeskSDK;
using Facebook.Unity;

public class ZendeskSoldavexWrapper : MonoBehaviour {

	public static ZendeskSoldavexWrapper instance;

	// Nuber of comments in all tickets that user has in the last request check.
	// We remember it in order to understand if there are new comments when
	// application restarts. Whenever user sees the tickets we update the expected
	// number of comments in Storage.
	private static int knownCommentCount = 0;

	/// <summary>
	/// instance is assigned only outside the editor, so in the editor it stays null.
	/// </summary>
	private void Awake()
	{
		if (!Application.isEditor) {
			ZDKConfig.Initialize(gameObject);
			instance = this;
		}
	}

	void OnApplicationPause(bool pauseStatus) 
	{
		if (!Application.isEditor) {
			ZDKConfig.OnApplicationPause(pauseStatus);
		}
	}

	private void OnZendeskCallback(string results)
    {
        ZDKConfig.CallbackResponse(results);
	}

	private void OnEnable()
	{
	}

	private void Update()
    {
	}
	
	public static void ShowRequestList() 
	{
		if (!Application.isEditor) {
			// Marks every comment now known as seen, so IfHasAnyNewRequests reports only replies
			// beyond this count. knownCommentCount is set by IfHasAnyNewRequests and by the reply
			// that ShowRequestListOrNewTicket waits for; before either has completed, 0 is stored.
			Storage.SetInt("sysZendeskCommentCount", knownCommentCount);
			// Contact configuration and custom fields are rebuilt on every call, so they reflect
			// the scene and Facebook login state at the moment the screen opens.
			CreateOurConfig();
			SetOurCustomFields();
			ZDKRequests.ShowRequestList();
		}
	}

	private static void SetOurCustomFields()
	{
		var customFieldsToUse = new Hashtable();
			
		// The value is the backend id followed by GetFacebookIdIfConnected, e.g. "abc facebook:
		// 123" when logged in, or just "abc" otherwise.
		customFieldsToUse [23695031] = RemoteBackend.externId + GetFacebookIdIfConnected ();
		customFieldsToUse [23688142] = "Android";
		customFieldsToUse [23687992] = "WonderWay";
		
		ZDKConfig.SetCustomFields(customFieldsToUse);
	}

	public static void ShowRequestCreation()
	{
		if (!Application.isEditor) {
			CreateOurConfig();
			SetOurCustomFields();
			ZDKRequests.ShowRequestCreation();
		}
	}

	public static void IfHasAnyRequests(Action<bool> cb)
	{
		if (!Application.isEditor) {
			// An error is logged and reported as false, so a failed fetch looks the same to the
			// caller as having no requests.
			ZDKRequestProvider.GetAllRequests((ArrayList results, ZDKError error) => {
				if (error != null)
				{
					Logging.Warn(string.Format("[{0}] {1} - {2}", 
						typeof(ZendeskSoldavexWrapper).Name, 
						"ZDKRequestProvider.GetAllRequests", 
						error.Description
					));
					cb(false);
					return;
				}

				cb(results.Count > 0);
			});
		}
		else {
			cb(false);
		}
	}

	static void LogResults(ArrayList results)
	{
		StringBuilder b = new StringBuilder("[ZendeskSoldavexWrapper] GetAllRequests returned:\n\n");

		int requestIndex = 0;
		
		foreach (var v in results) {
			b.AppendLine("request " + (requestIndex++) + ":");
			LogElement(b, v);
		}

		Debug.Log(b.ToString());
	}

	/// <summary>
	/// Nesting is only one level deep: LogHashtable sends each DictionaryEntry back here, and
	/// LogAnyVariable prints it as "key = value (type)". Values that are themselves tables are
	/// printed with ToString, not expanded.
	/// </summary>
	static void LogElement(StringBuilder sb, object req)
	{
		if (req is Hashtable)
			LogHashtable(sb, req as Hashtable);
		else
			LogAnyVariable(sb, req);
	}

	static void LogAnyVariable(StringBuilder sb, object req)
	{
		if (req is DictionaryEntry)
		{
			var reqModel = (DictionaryEntry)req;
			sb.AppendFormat("  {0} = {1} ({2})\n", reqModel.Key, reqModel.Value, reqModel.Value.GetType());
		}
		else 
		{
			sb.AppendFormat("  {0} = {1}\n", req.GetType(), req.ToString());
		}

	}

	static void LogHashtable(StringBuilder sb, Hashtable table)
	{
		sb.Append("{\n");

		foreach (DictionaryEntry v in table)
			LogElement(sb, v);
	

		sb.Append("}\n");

	}

	public static void IfHasAnyNewRequests(Action<bool> cb)
	{
		if (!Application.isEditor) {
			ZDKRequestProvider.GetAllRequests((ArrayList results, ZDKError error) => {
				if (error != null)
				{
					Logging.Warn(string.Format("[{0}] {1} - {2}", 
						typeof(ZendeskSoldavexWrapper).Name, 
						"ZDKRequestProvider.GetAllRequests", 
						error.Description
					));
					cb(false);
				}
				else
				{
					if (results == null) {
						cb(false);
						return;
					}

					// The total is reset before summing so it reflects only this fetch. Entries
					// that are not Hashtables are skipped, and a missing commentCount converts to
					// 0.
					knownCommentCount = 0;
					foreach (var req in results) {
						var rec = req as Hashtable;
						if (rec == null)
							continue;

						knownCommentCount += Convert.ToInt32(
							rec["commentCount"]); 
					}

					// Only a strictly larger total counts as new. For example, two requests with 2
					// and 3 comments give 5, which is new if 4 was stored but not if 5 was. With
					// nothing stored, the default of 0 makes any comment new.
					if (Storage.GetInt("sysZendeskCommentCount", 0) < knownCommentCount) {
						cb(true);
					}
					else
					{
						cb(false);
					}
				}

			});
		}
		else {
			cb(false);
		}
	}

	/// <summary>
	/// The handler is built on the first call to ShowRequestListOrNewTicket and reused by every
	/// later fetch.
	/// </summary>
	static Action<ArrayList, ZDKError> requestListHandler;

	public static void ShowRequestListOrNewTicket()
	{
		if (!Application.isEditor) {
			if (requestListHandler == null)
			{
				// On error, the no-internet window is shown and neither support screen opens. Null
				// results count as zero requests, which leads to the ticket form.
				requestListHandler = (results, error) => {
					int numRequests = 0;
					if (error != null)
					{
						Debug.Log ("ERROR: ZDKRequestProvider.GetAllRequests - " + error.Description);
						Singleton<MessageWindow>.instance.ShowNoInternet(MessageWindow.Options.ReloadOnClose);
					}
					else
					{
						Debug.Log ("GetAllRequests returned results");
						if (results != null)
						{
							knownCommentCount = 0;
							foreach(var v in results)
							{
								Debug.Log (string.Format("RequestId: {0}", ((Hashtable)v) ["requestId"]));
								knownCommentCount += Convert.ToInt32(((Hashtable)v) ["commentCount"]);
							}
							numRequests = results.Count;
						}
						
						// ShowRequestList stores the total just summed, so replies already present
						// now count as seen.
						if (numRequests > 0)
						{
							ShowRequestList();
						}
						else
						{
							ShowRequestCreation();
						}
					}
				};

			}

			ZDKRequestProvider.GetAllRequests(requestListHandler);
		}
	}

	private static void CreateOurConfig()
	{
		var ourConfig = new ZDKConfig.ContactConfig();
		
		string[] tags = { "Android", "wonderway"};
		// Each With call returns a configuration, so the result is reassigned every time.
		ourConfig = ourConfig.WithTags(tags);
		
		ourConfig = ourConfig.WithAdditionalInfo(
			string.Format(@"
                                                                                                 
                                                       
                                                                              
                                                                                                                                                                                                                                      
--------------------
Scene: {0}
Device model: {1}
OS version: {2}
Bundle version: {3}
{4}
",
                      Application.loadedLevelName,
                      SystemInfo.deviceModel,
                      SystemInfo.operatingSystem,
                      Game.AppVersion,
						FB.IsInitialized && FB.IsLoggedIn ?  " facebook: "+AccessToken.CurrentAccessToken.UserId : string.Empty

			)
		);

		// Set request subject
		ourConfig = ourConfig.WithRequestSubject("Wonder Way");

		ZDKConfig.SetContactConfiguration(ourConfig);
	}

	static string GetFacebookIdIfConnected()
	{
	
		string facebookId = string.Empty;
		if (FB.IsInitialized && FB.IsLoggedIn) {
			facebookId = " facebook: " + AccessToken.CurrentAccessToken.UserId;
		}

		return facebookId;
	}

	public static void InitZenDesk()
	{
		if (!Application.isEditor) {
			Debug.Log("InitZenDesk");

			ZDKLogger.Enable(true);
			
			ZDKConfig.SetCoppaEnabled(true);
			// The locale is "ru" only for a Russian system language and "en" for every other
			// language.
			ZDKConfig.SetUserLocale(Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en");
			
			// The backend id is passed for both identity arguments after the display name.
			ZDKConfig.AuthenticateAnonymousIdentity("Mobile App User", RemoteBackend.externId, RemoteBackend.externId);
		}
	}

	
}
