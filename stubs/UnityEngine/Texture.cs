// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public int anisoLevel { get; set; }
		public FilterMode filterMode { get; set; }
		public int height { get; set; }
		public int width { get; set; }
	}
}
