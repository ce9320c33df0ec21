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
	public partial class IDs
	{
		public IDs() { throw new NotImplementedException(); }
		public void Add(string id, params string[] stores) { throw new NotImplementedException(); }
	}
}
