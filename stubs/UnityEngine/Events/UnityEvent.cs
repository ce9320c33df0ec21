// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine.Events
{
	public partial class UnityEvent : UnityEventBase
	{
		public UnityEvent() { throw new NotImplementedException(); }
		public void AddListener(UnityAction call) { throw new NotImplementedException(); }
		public void Invoke() { throw new NotImplementedException(); }
		public void RemoveListener(UnityAction call) { throw new NotImplementedException(); }
	}
}
