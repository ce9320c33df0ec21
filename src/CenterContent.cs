/*
 * Shifts the children of a layout-controlled rect so that the combined world-space rectangle of
 * all its descendant RectTransforms is centred on this rect, one axis at a time. Enabling or
 * resizing marks the layout for rebuild. The layout system then calls SetLayoutHorizontal and
 * SetLayoutVertical, and each runs Center with a filter that keeps only its own axis.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class CenterContent	: UIBehaviour, ILayoutSelfController
{
	RectTransform m_Rect;

	private RectTransform rectTransform {get {
			if(m_Rect == null) m_Rect = GetComponent<RectTransform>();
			return m_Rect; }}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetDirty();
	}

	public virtual void SetLayoutHorizontal() { Center(Vector3.right); }
	public virtual void SetLayoutVertical() { Center(Vector3.up); }

	void Center(Vector3 filter)
	{
		if(transform.childCount == 0) return;
		
		var deepBounds = GetDeepBounds();
		var boundsCenter = rectTransform.worldToLocalMatrix.MultiplyPoint(deepBounds.center);
		foreach(Transform tr in transform)
		{
			// Moves each direct child by half the negated local centre, on the filtered axis only;
			// for example, a centre at local x = 10 moves every child by -5 along x in its own
			// space.
			tr.Translate(Vector3.Scale(- boundsCenter * 0.5f, filter));
		}
	}

	Bounds GetDeepBounds()
	{
		// GetComponentsInParent includes this rect, so this is the product of its own local scale
		// and every ancestor's local scale.
		var scales = GetComponentsInParent<RectTransform>().Select(t => t.localScale).Aggregate((l, r) => Vector3.Scale(l, r));
		var corners = new Vector3[4];
		// Skips this rect itself, and treats world corners 0 and 2 (bottom-left and top-right) as
		// each descendant's min and max.
		var bounds = GetComponentsInChildren<RectTransform>().Where(tr => tr != rectTransform).Select(tr => { 
			tr.GetWorldCorners(corners); var bnd = new Bounds(); bnd.SetMinMax(corners[0], corners[2]); return bnd; }).
			Aggregate((l, r) => { l.Encapsulate(r); return l; });
		// Only the size is divided by the accumulated scale; the centre stays in world space for
		// Center to convert.
		bounds.size = new Vector3(bounds.size.x / scales.x, bounds.size.y / scales.y, bounds.size.z / scales.z);
		return bounds;
	}

	protected override void OnRectTransformDimensionsChange()
	{
		SetDirty();
	}

	protected void SetDirty()
	{
		// While inactive, no rebuild is requested.
		if (!IsActive())
			return;

		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
	}
}
