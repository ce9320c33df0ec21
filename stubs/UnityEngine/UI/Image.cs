// Stand-in for the Unity engine.
using System;

namespace UnityEngine.UI
{
	public partial class Image : MaskableGraphic
	{
		public float fillAmount = 1;
		public bool preserveAspect;
		public Sprite sprite;
	}
}
