using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Parameters shared by all machines, from the global parameters bundle (loaded on first use).
	/// </summary>
	public class GlobalParameterCollection : ScriptableObject
	{
		public List<NamedParameter> parameters = new List<NamedParameter>();

		static GlobalParameterCollection instance;

		public static NamedParameter GetParameter(string name)
		{
			if (instance == null) {
				instance = AssetBundles.AssetBundleManager.LoadGlobalParameterCollection();
			}
			return instance != null ? instance.parameters.Find(p => p.Name == name) : null;
		}
	}
}
