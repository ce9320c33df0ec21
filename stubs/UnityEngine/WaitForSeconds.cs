// Stand-in for the Unity engine: a coroutine's wait for a span of game time.
namespace UnityEngine
{
	public partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
