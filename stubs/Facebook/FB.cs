// Stand-in for the Facebook SDK (sign-in service).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Facebook.Unity
{
	public partial class FB : ScriptableObject
	{
		public static string AppId { get; }
		public static bool IsInitialized { get; }
		public static bool IsLoggedIn { get; }
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) { throw new NotImplementedException(); }
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) { throw new NotImplementedException(); }
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) { throw new NotImplementedException(); }
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) { throw new NotImplementedException(); }
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) { throw new NotImplementedException(); }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { throw new NotImplementedException(); }
		public static void LogOut() { throw new NotImplementedException(); }
	}
}
