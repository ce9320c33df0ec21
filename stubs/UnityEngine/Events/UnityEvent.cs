// Stand-in for the Unity engine.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { InvokeAll(); }
		public void RemoveListener(UnityAction call) { Remove(call); }
	}
}
