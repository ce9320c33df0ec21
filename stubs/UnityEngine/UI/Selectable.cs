// Stand-in for the Unity engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public Image image;
		public bool interactable = true;
		// A press is taken here, so it does not reach a handler further up.
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}
}
