// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Hash128
	{
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) : this() { throw new NotImplementedException(); }
		public bool isValid { get; }
	}
}
