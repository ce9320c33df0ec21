// Stand-in for the Unity engine: pointer events.
namespace UnityEngine.EventSystems
{
	public partial interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public partial interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public partial interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public partial class PointerEventData : BaseEventData
	{
		public RaycastResult pointerCurrentRaycast { get; set; }
	}

	public partial struct RaycastResult
	{
		public Vector3 worldPosition;
	}
}
