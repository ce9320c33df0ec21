// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public partial class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { throw new NotImplementedException(); }
	}
}
