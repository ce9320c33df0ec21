// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int hash) : this() { fullPathHash = hash; }
		public int fullPathHash { get; private set; }
	}
}
