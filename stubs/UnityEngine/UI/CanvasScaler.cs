// Stand-in for the Unity engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight;
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}
