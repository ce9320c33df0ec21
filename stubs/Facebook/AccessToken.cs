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
	public partial class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; }
		public string UserId { get; }
	}
}
