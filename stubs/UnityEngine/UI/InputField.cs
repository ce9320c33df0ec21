// Stand-in for the Unity engine.
using System;

namespace UnityEngine.UI
{
	public partial class InputField : Selectable
	{
		public string text = "";
	}
}
