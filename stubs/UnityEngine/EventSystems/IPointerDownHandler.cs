// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine.EventSystems
{
	public partial interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
