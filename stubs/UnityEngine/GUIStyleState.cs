// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class GUIStyleState
	{
		public Color textColor;
	}
}
