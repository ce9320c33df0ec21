// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class MeshRenderer : Renderer
	{
	}
}
