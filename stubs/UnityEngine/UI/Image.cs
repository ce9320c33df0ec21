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
	public partial class Image : MaskableGraphic
	{
		public float fillAmount { get; set; }
		public bool preserveAspect { get; set; }
		public Sprite sprite { get; set; }
	}
}
