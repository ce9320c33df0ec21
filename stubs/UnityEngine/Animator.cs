// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Keeps its parameters and the state last asked for; plays nothing.
	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		int state;
		public bool applyRootMotion;
		public bool logWarnings = true;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		/// <summary>
		/// Ignores layerIndex.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void Play(int stateNameHash) { state = stateNameHash; }
		public void Rebind() { parameters.Clear(); state = 0; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		/// <summary>
		/// Unlike Unity, which advances the animation by deltaTime, this does nothing.
		/// </summary>
		public void Update(float deltaTime) { }
	}
}
