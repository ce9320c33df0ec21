// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Canvas : Behaviour
	{
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
		public float scaleFactor = 1f;
	}
}
