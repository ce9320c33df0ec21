// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
	}
}
