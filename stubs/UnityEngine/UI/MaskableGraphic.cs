// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}

	public abstract class LayoutGroup : UnityEngine.EventSystems.UIBehaviour
	{
	}
}
