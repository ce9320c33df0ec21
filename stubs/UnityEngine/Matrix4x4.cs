// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Matrix4x4
	{
		public Vector3 MultiplyPoint(Vector3 point) { throw new NotImplementedException(); }
	}
}
