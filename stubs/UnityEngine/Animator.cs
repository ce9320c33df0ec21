// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		public bool applyRootMotion { get; set; }
		public bool logWarnings { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool GetBool(string name) { throw new NotImplementedException(); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { throw new NotImplementedException(); }
		public int GetInteger(string name) { throw new NotImplementedException(); }
		public void Play(int stateNameHash) { throw new NotImplementedException(); }
		public void Rebind() { throw new NotImplementedException(); }
		public void SetBool(string name, bool value) { throw new NotImplementedException(); }
		public void SetInteger(string name, int value) { throw new NotImplementedException(); }
		public void Update(float deltaTime) { throw new NotImplementedException(); }
	}
}
