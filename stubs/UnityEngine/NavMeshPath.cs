// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class NavMeshPath
	{
		public NavMeshPath() { corners = new Vector3[0]; }
		public Vector3[] corners { get; internal set; }
		public NavMeshPathStatus status { get; internal set; }
	}
}
