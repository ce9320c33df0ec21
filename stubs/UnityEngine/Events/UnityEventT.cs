// Stand-in for the Unity engine.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { InvokeAll(arg0); }
	}
}
