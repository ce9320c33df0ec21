// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip { get; set; }
		public int GetClipCount() { throw new NotImplementedException(); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
		public bool Play() { throw new NotImplementedException(); }
	}
}
