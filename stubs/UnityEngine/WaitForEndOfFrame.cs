// Stand-in for the Unity engine: a coroutine's wait for the end of the frame.
namespace UnityEngine
{
	public partial class WaitForEndOfFrame : YieldInstruction
	{
	}
}
