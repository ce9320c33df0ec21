/*
 * Holds one request; its fsProperty names serve as the JSON keys in the daemon's save file.
 */
using System.Collections.Generic;
using FullSerializer;

namespace Kontagent
{
	/// <summary>
	/// Контейнер для информации, необходимой для формирование запроса Kontagent
	/// </summary>
	internal class MessageVO
	{
		[fsProperty("type")]       
		public string Type;

		[fsProperty("params")]
		public Dictionary<string, string> Params;

		[fsProperty("url")]  
		public string Url;

		[fsProperty("replays")]
		public int CountReplays;

		[fsProperty("timestamp")]
		public long TimeStamp;

		public MessageVO(string type)
		{
			Type = type;
			CountReplays = 0;
			Params = new Dictionary<string, string>();
			// Unix seconds, set once; later reads of Msg never change it.
			TimeStamp = KontagentDaemon.GetUnixTimestamp();
		}

		public void Add(string key, string val)
		{       
			// Null or empty values are skipped, keeping any earlier value under that key.
			if (string.IsNullOrEmpty(val))
			{
				return;
			}
			Params[key] = val;
		}

		public void AddUserInfo(string userId)
		{
			// With a non-empty userId this overwrites any "s" a creator set, as Mtu and Ucc do.
			Add("s", userId);
		}

		public override string ToString ()
		{
			return string.Format(base.ToString() + "; Type={0}; Url={1}; CountReplays={2}; Params={3};", Type, Url, CountReplays, ParamsToString());
		}

		private string ParamsToString()
		{
			var str = string.Empty;
			foreach (var keyVal in Params)
			{
				str += string.Format(" {0} = {1},", keyVal.Key, keyVal.Value);
			}
			return str;
		}

		public MessageVO Clone()
		{
			// The copy is shallow, so all clones share one Params dictionary.
			return (MessageVO)MemberwiseClone();
		}
	}
}
