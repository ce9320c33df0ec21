// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() { throw new NotImplementedException(); }
		public static ScriptableObject CreateInstance(Type type) { throw new NotImplementedException(); }
	}
}
