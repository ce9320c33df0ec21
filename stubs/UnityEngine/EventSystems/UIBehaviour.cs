// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine.EventSystems
{
	public abstract partial class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { throw new NotImplementedException(); }
		protected virtual void OnEnable() { throw new NotImplementedException(); }
		protected virtual void OnRectTransformDimensionsChange() { throw new NotImplementedException(); }
		protected virtual void Start() { throw new NotImplementedException(); }
	}
}
