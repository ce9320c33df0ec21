// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct LayerMask
	{
		public int value { get; set; }
		public static int NameToLayer(string layerName) { throw new NotImplementedException(); }
		public static implicit operator int(LayerMask mask) { throw new NotImplementedException(); }
	}
}
