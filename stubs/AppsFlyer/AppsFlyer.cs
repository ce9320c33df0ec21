// Stand-in for the AppsFlyer SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class AppsFlyer : MonoBehaviour
{
	public static void init(string devKey) { throw new NotImplementedException(); }
	public static void setAppID(string appleAppId) { throw new NotImplementedException(); }
	public static void setCustomerUserID(string id) { throw new NotImplementedException(); }
	public static void setIsDebug(bool shouldEnable) { throw new NotImplementedException(); }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { throw new NotImplementedException(); }
}
