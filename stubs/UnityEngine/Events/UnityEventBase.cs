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
				if (ps.Length == 0)
					m.Invoke(target, null);
				else if (ps.Length == 1 && arg == null && eventArgs.Length == 1)
					m.Invoke(target, eventArgs);
				else if (ps.Length == 1 && arg != null)
					m.Invoke(target, new object[] { AssetReader.Convert(arg, ps[0].ParameterType) });
				else
					continue;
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
			if (listeners != null)
				foreach (Delegate d in listeners.ToArray())
					d.DynamicInvoke(args);
		}
	}

	public delegate void UnityAction<T0>(T0 arg0);
}
