// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
namespace ZendeskSDK
{
	public partial class ZDKLogger
	{
		static bool enabled;

		public static void Enable(bool enabled)
		{
			ZDKLogger.enabled = enabled;
		}

		internal static void Log(string message)
		{
			if (enabled)
				UnityEngine.Debug.Log("[Zendesk] " + message);
		}
	}
}
