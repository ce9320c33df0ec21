// Stand-in for the Unity engine.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public Vector2 velocity;

		// Moves the content by its velocity, which fades as with Unity's default inertia.
		void LateUpdate()
		{
			if (content == null)
				return;
			content.anchoredPosition += velocity * Time.deltaTime;
			velocity *= (float)Math.Pow(0.135, Time.deltaTime);
		}
	}
}
