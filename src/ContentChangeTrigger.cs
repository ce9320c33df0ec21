/*
 * Calls a delegate whenever this rect's dimensions change. Watch attaches at most one trigger per
 * transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentChangeTrigger : UIBehaviour
{
	public delegate void		ContentChangedAction();

	ContentChangedAction		action;

	protected override void		OnRectTransformDimensionsChange()
	{
		action();
	}

	public static void			Watch(Transform tr, ContentChangedAction action)
	{
		// An existing trigger keeps its first action; the action passed here is discarded.
		if (tr.GetComponent<ContentChangeTrigger>() != null)
			return;
		var ctr = tr.gameObject.AddComponent<ContentChangeTrigger>();
		ctr.action = action;
	}
}
