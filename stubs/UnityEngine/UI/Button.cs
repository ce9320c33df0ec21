// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityEngine.UI
{
	public partial class Button : Selectable
	{
		public Button.ButtonClickedEvent onClick { get; set; }

		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
		{
		}
	}
}
