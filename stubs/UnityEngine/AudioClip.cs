// Stand-in for the Unity engine.

namespace UnityEngine
{
	// A blank clip: a name and a length, no samples.
	public partial class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name, float length = 0f) { this.name = name; this.length = length; }
		public float length;
	}
}
