// Stand-in for the Facebook SDK (sign-in service): local users only, nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	// The users who signed in on this machine and the requests sent to them are kept in one file for
	// the machine, the user signed in now in facebook-session.txt under each install's persistentDataPath.
	// A request dialog with no recipients given sends to every other user known here.
	public partial class FB : ScriptableObject
	{
		// The one local user a login signs in; with none named a login answers cancelled. A test sets
		// it, or the environment's FB_LOCAL_USER (the client config has no such key).
		public static string localUserId = Environment.GetEnvironmentVariable("FB_LOCAL_USER");

		// The link the app was opened with (a test sets it, or FB_APP_LINK); none answers an empty link.
		public static string appLink = Environment.GetEnvironmentVariable("FB_APP_LINK");

		// The machine's file of users and requests (a test sets its own, or FB_STORE); else facebook.json in the temp folder.
		public static string storePath = Environment.GetEnvironmentVariable("FB_STORE") ?? Path.Combine(Path.GetTempPath(), "facebook.json");

		public static string AppId { get; }
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var path = query.TrimStart('/');
			var store = Load();
			var requests = (JArray)store["requests"];
			JObject answer;
			if (!IsLoggedIn)
				answer = Error("not logged in");
			else if (method == HttpMethod.GET && path == "me")
				answer = new JObject { ["id"] = Me };
			else if (method == HttpMethod.GET && path == "me/apprequests")
				answer = new JObject { ["data"] = new JArray(requests.Where(r => (string)r["to"]["id"] == Me)) };
			else if (method == HttpMethod.DELETE && requests.Any(r => (string)r["id"] == path && (string)r["to"]["id"] == Me))
			{
				requests.First(r => (string)r["id"] == path).Remove();
				Save(store);
				answer = new JObject { ["success"] = true };
			}
			else
				answer = Error("unsupported: " + method + " " + query);
			Answer(callback, answer);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			AppRequest(message, to, null, null, null, data, title, callback);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Answer(callback, Error("not logged in"));
				return;
			}
			var store = Load();
			if (to == null)
			{
				to = store["users"].Values<string>().Where(u => u != Me).Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue);
			}
			var recipients = to.ToList();
			if (recipients.Count == 0)
			{
				Answer(callback, new JObject { ["cancelled"] = true });
				return;
			}
			var id = (string)(store["last_request"] = (long)store["last_request"] + 1);
			var requests = (JArray)store["requests"];
			foreach (var recipient in recipients)
			{
				var request = new JObject { ["id"] = id + "_" + recipient, ["from"] = new JObject { ["id"] = Me }, ["to"] = new JObject { ["id"] = recipient }, ["message"] = message, ["created_time"] = DateTime.UtcNow.ToString("o") };
				if (!string.IsNullOrEmpty(data))
					request["data"] = data;
				requests.Add(request);
			}
			Save(store);
			Answer(callback, new JObject { ["request"] = id, ["to"] = new JArray(recipients) });
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Answer(callback, new JObject { ["url"] = appLink ?? "" });
		}

		// A login is kept across starts, as the SDK keeps its token, until LogOut.
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			AccessToken.CurrentAccessToken = File.Exists(SessionPath) ? new AccessToken(File.ReadAllText(SessionPath)) : null;
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (string.IsNullOrEmpty(localUserId))
			{
				Answer(callback, new JObject { ["cancelled"] = true });
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken(localUserId);
			var store = Load();
			var users = (JArray)store["users"];
			if (!users.Values<string>().Contains(localUserId))
				users.Add(localUserId);
			Save(store);
			File.WriteAllText(SessionPath, localUserId);
			Answer(callback, new JObject { ["user_id"] = localUserId, ["permissions"] = new JArray(permissions ?? new string[0]) });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(SessionPath);
		}

		static string Me
		{
			get { return AccessToken.CurrentAccessToken.UserId; }
		}

		static JObject Error(string message)
		{
			return new JObject { ["error"] = new JObject { ["message"] = message } };
		}

		static void Answer<T>(FacebookDelegate<T> callback, JObject answer) where T : IResult
		{
			if (callback != null)
				callback((T)(IResult)new Result(answer));
		}

		static string SessionPath
		{
			get { return Path.Combine(Application.persistentDataPath, "facebook-session.txt"); }
		}

		static JObject Load()
		{
			if (!File.Exists(storePath))
				return new JObject { ["users"] = new JArray(), ["requests"] = new JArray(), ["last_request"] = 0L };
			using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(storePath))) { DateParseHandling = DateParseHandling.None })
			{
				return JObject.Load(reader);
			}
		}

		static void Save(JObject store)
		{
			File.WriteAllText(storePath, store.ToString());
		}
	}
}
