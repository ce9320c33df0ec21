// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Skybox : Behaviour
	{
		public Material material;
	}
}
