/*
 * Forwards pointer clicks on this UI element to onClick, which is hidden in the inspector, so
 * listeners are added from code.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class ClickHandler : MonoBehaviour, IPointerClickHandler
{
	[HideInInspector]
	public UnityEvent onClick	= new UnityEvent();

	public void OnPointerClick(PointerEventData data)
	{
		onClick.Invoke();
	}
}
