/*
 * Shared limits, server lists and hashed per-key names for the daemon's save file and the
 * tracker's apa flag.
 */
using System.Collections.Generic;

namespace Kontagent
{
	internal class Config
	{
		public const int MAX_COUNT_REPLAY_MSG = 2;
		public const int PAGE_REQUEST_TIMEOUT = 30000;
		public const int WAIT_CONNECTION_TIME = 5;
		public const int SEND_COMMAND_TIMEOUT = 20000;
		public const int MAX_MESSAGE_QUEUE_SIZE = 1000;
		/// <summary>
		/// In seconds: queued messages older than one day are dropped when the daemon loads them.
		/// </summary>
		public const int MAX_MESSAGE_DELTA_TIMESTAMP = 86400;
		public const string BASE = "https://";
		public static readonly List<string> API_URLS;
		public static readonly List<string> TEST_URLS;
		private const string SAVE_FILE = "kontagent.sav";
		private const string SENDED_APA_KEY = "kontagent_apa_sended";

		static Config()
		{
			API_URLS = new List<string>()
			{
                "dmproxy.analytics.example/api/v1/",
                "dmproxy-mirror.analytics.example/api/v1/"
			};

			TEST_URLS = new List<string>()
			{
                "test-server.kontagent.com/api/v1/"
			};
		}

		public static string GetApaSendedKey(string apiKey)
		{
			var key = SENDED_APA_KEY + apiKey;
			// MD5 hex has 32 chars, so this keeps the last 17, and each API key gets its own flag.
			return UIDUtil.GetMD5(key).Substring(15);
		}

		public static string GetSaveFilePath(string apiKey)
		{
			var key = SAVE_FILE + apiKey;
			// Keeps the last 22 hex chars as the file name.
			return UIDUtil.GetMD5(key).Substring(10);
		}
	}
}
