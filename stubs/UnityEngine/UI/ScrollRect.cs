// Stand-in for the Unity engine.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public Vector2 velocity;
	}
}
