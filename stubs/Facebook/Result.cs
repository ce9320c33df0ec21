// Stand-in for the Facebook SDK (sign-in service): local users only, nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	// One answer of the stand-in, read the way the SDK's result classes read the raw JSON.
	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult
	{
		internal Result(JObject raw)
		{
			RawResult = raw.ToString(Formatting.None);
			ResultDictionary = (Dictionary<string, object>)MiniJSON.Json.Deserialize(RawResult);
			if (raw["error"] != null)
				Error = (string)raw["error"]["message"];
			Cancelled = raw["cancelled"] != null;
			if (raw["user_id"] != null)
				AccessToken = AccessToken.CurrentAccessToken;
			RequestID = (string)raw["request"];
			if (raw["to"] is JArray)
				To = raw["to"].Values<string>().ToList();
		}

		public string Error { get; }
		public IDictionary<string, object> ResultDictionary { get; }
		public string RawResult { get; }
		public bool Cancelled { get; }
		public AccessToken AccessToken { get; }
		public IList<object> ResultList { get; }
		public Texture2D Texture { get; }
		public string RequestID { get; }
		public IEnumerable<string> To { get; }
		public string Url { get; }
		public string TargetUrl { get; }
		public string Ref { get; }
		public IDictionary<string, object> Extras { get; }
	}
}
