// Stand-in for Unity IAP 1.x (billing).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine.Purchasing
{
	public partial interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}
}
