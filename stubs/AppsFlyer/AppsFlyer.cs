// Stand-in for the AppsFlyer tracking SDK: keeps the events it was given, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public partial class AppsFlyer : MonoBehaviour
{
	internal static string devKey, appId, customerUserId;
	internal static bool isDebug;
	internal static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void init(string devKey)
	{
		AppsFlyer.devKey = devKey;
	}

	public static void setAppID(string appleAppId)
	{
		appId = appleAppId;
	}

	public static void setCustomerUserID(string id)
	{
		customerUserId = id;
	}

	public static void setIsDebug(bool shouldEnable)
	{
		isDebug = shouldEnable;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
		if (isDebug)
			Debug.Log("[AppsFlyer] " + eventName + ": " + string.Join(", ", eventValues));
	}
}
