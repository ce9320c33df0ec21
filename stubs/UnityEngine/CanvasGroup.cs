// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class CanvasGroup : Component
	{
		public float alpha { get; set; }
		public bool blocksRaycasts { get; set; }
		public bool ignoreParentGroups { get; set; }
		public bool interactable { get; set; }
	}
}
