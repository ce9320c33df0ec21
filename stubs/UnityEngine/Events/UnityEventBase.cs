// Stand-in for the Unity engine: the persistent calls an event reads from a prefab.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		[SerializeField] public Object target;
		[SerializeField] public string method;
		[SerializeField] public string arg;

		internal void Invoke(object[] eventArgs)
		{
			if (target == null)
				return;
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != method)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0)
					args = null;
				else if (ps.Length == 1 && arg == null && eventArgs.Length == 1)
					args = eventArgs;
				else if (ps.Length == 1 && arg != null)
					args = new object[] { AssetReader.Convert(arg, ps[0].ParameterType) };
				else
					continue;
				// The target's own exception comes out, as from the engine's delegate call, not a reflection wrapper.
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				return;
			}
			Debug.LogError("UnityEvent: no method " + method + " on " + target.GetType().Name);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] public List<PersistentCall> calls = new List<PersistentCall>();
		private List<Delegate> listeners;

		protected void Add(Delegate call)
		{
			(listeners ?? (listeners = new List<Delegate>())).Add(call);
		}

		protected void Remove(Delegate call)
		{
			if (listeners != null)
				listeners.Remove(call);
		}

		protected void InvokeAll(params object[] args)
		{
			if (calls != null)
				foreach (PersistentCall c in calls.ToArray())
					c.Invoke(args);
			// A listener that throws here comes out wrapped in TargetInvocationException by
			// DynamicInvoke, unlike the persistent calls above and Unity's direct delegate call.
			if (listeners != null)
				foreach (Delegate d in listeners.ToArray())
					d.DynamicInvoke(args);
		}
	}

	public delegate void UnityAction<T0>(T0 arg0);
}
