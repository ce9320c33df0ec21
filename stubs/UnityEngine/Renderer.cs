// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public Bounds bounds { get; }
		public bool enabled { get; set; }
		public Material material { get; set; }
		public Material[] materials { get; set; }
		public Material sharedMaterial { get; set; }
	}
}
