// Stand-in for the Unity engine.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Button : Selectable, IPointerClickHandler
	{
		public Button.ButtonClickedEvent onClick = new ButtonClickedEvent();
		[Serializable]
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
		{
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Ignores which button; Unity needs left.
			if (IsActive() && interactable)
				onClick.Invoke();
		}
	}
}
