// Stand-in for the Unity engine.

namespace UnityEngine
{
	// A blank clip: a name and a length, no samples.
	public partial class AudioClip : Object
	{
		public float length;
	}
}
