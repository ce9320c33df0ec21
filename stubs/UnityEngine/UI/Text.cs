// Stand-in for the Unity engine.
using System;

namespace UnityEngine.UI
{
	public partial class Text : MaskableGraphic
	{
		public string text = "";
	}
}
