// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Projector : Behaviour
	{
		public float farClipPlane { get; set; }
		public float fieldOfView { get; set; }
		public int ignoreLayers { get; set; }
		public Material material { get; set; }
		public float nearClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
	}
}
