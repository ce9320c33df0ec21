// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Projector : Behaviour
	{
		public float farClipPlane = 100f;
		public float fieldOfView = 60f;
		public int ignoreLayers;
		public Material material;
		public float nearClipPlane = 0.1f;
		public bool orthographic;
		public float orthographicSize = 10f;
	}
}
