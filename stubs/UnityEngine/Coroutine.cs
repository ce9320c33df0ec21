// Stand-in for the Unity engine: a running coroutine, which another coroutine can wait for.
using System.Collections;

namespace UnityEngine
{
	public partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		// What the coroutine waits for: the frame (and end of it), the game time, or an object that finishes.
		internal int frame;
		internal bool endOfFrame;
		internal float until;
		internal object wait;
	}
}
