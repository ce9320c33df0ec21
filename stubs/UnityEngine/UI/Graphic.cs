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
	public abstract partial class Graphic : UIBehaviour
	{
		public Color color { get; set; }
		public RectTransform rectTransform { get; }
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { throw new NotImplementedException(); }
	}
}
