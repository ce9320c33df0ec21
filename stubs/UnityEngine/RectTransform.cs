// Stand-in for the Unity engine: the transform of a UI element, placed by anchors, pivot and size.
namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		Rect ParentRect { get { var p = parent as RectTransform; return (object)p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; } }

		// The point in the parent's space that anchoredPosition is measured from.
		Vector2 AnchorReference
		{
			get
			{
				var r = ParentRect;
				return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
					r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
			}
		}

		public override Vector3 localPosition
		{
			get { var a = AnchorReference; return new Vector3(a.x + anchoredPosition.x, a.y + anchoredPosition.y, base.localPosition.z); }
			set { var a = AnchorReference; anchoredPosition = new Vector2(value.x - a.x, value.y - a.y); base.localPosition = value; }
		}

		public Rect rect
		{
			get
			{
				var r = ParentRect;
				float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * r.width, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * r.height;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		/// <summary>
		/// An array shorter than four throws here; Unity logs an error and returns instead.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
