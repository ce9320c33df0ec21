/*
 * Snaps a ScrollRect over a GridLayoutGroup to one cell at a time. It scrolls vertically when the
 * grid has a fixed column count and horizontally otherwise. Every frame, children shrink and fade
 * with distance from the viewport centre. When not dragging, the scroll velocity is eased toward
 * the target cell, and SelectElement fires with its index once it settles. Drag handlers must run
 * as OnDragStart, OnDrag, OnDragStop, since OnDragStart creates the point list the others read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridScrollRect : MonoBehaviour
{
	public bool scaleElements = true;

	private int selectedElement = -1;
	private int lastSelectedElement = -1;

	private float targetPosition;
	private RectTransform content;
	private GridLayoutGroup grid;
	private float progress;
	private bool dragging;
	private Vector2 cellSize;
	private Vector2 cellSpacing;
	private List<Vector3> dragPoints;

	private bool isVertical {
		get {
			return this.grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount;
		}
	}

	public SelectElementEvent SelectElement = new SelectElementEvent();

	private void Awake() {
		this.content = this.GetComponent<ScrollRect>().content;
		this.grid = this.content.GetComponent<GridLayoutGroup>();
		// Cell size and spacing are read once, so later changes to the grid do not affect
		// snapping.
		this.cellSize = this.grid.cellSize;
		this.cellSpacing = this.grid.spacing;
	}

	private void Start() {
		this.UpdatePosition( 0 );
	}

	private void Update() {
		foreach (var child in this.content) {
			var crt = child as RectTransform;
			float position = this.isVertical 
				?  (crt.localPosition + this.content.localPosition).y 
				: (crt.localPosition + this.content.localPosition).x;
			float halfViewport = this.isVertical
				? this.transform.GetComponent<RectTransform>().rect.size.y * 0.5f
				: this.transform.GetComponent<RectTransform>().rect.size.x * 0.5f;
			// Example: a half viewport of 300 and a distance of 150 give a scale of 1 - 0.25 =
			// 0.75 and an alpha of 0.5625. From a distance of 600 on, the floor gives a scale of
			// 0.5 and an alpha of 0.25.
			float sizeDeviation = this.scaleElements ? Mathf.Max( 0.5f, ( 1 - 0.5f * Mathf.Abs( position ) / halfViewport ) ) : 1;

			crt.localScale = Vector3.one * sizeDeviation;
			foreach (var g in crt.GetComponentsInChildren<Graphic>()) {
				g.color = new Color( g.color.r, g.color.g, g.color.b, sizeDeviation * sizeDeviation );
			}
		}

		if (this.dragging) {
			return;
		}

		float contentPosition = this.isVertical ? this.content.localPosition.y : this.content.anchoredPosition.x;
		float move = this.targetPosition - contentPosition;
		// The pull is ten times the remaining distance, blended in over 0.4 s as progress climbs
		// 2.5 per second.
		Vector2 velocity = this.isVertical ? new Vector2( 0, 10 * move ) : new Vector2( 10 * move, 0 );
		this.GetComponent<ScrollRect>().velocity = Vector2.Lerp( this.GetComponent<ScrollRect>().velocity, velocity, this.progress );
		this.progress += Time.deltaTime * 2.5f;
		if (this.progress > 1f) {
			this.progress = 1f;
		}

		// This fires once per snap, after the full blend and within 20 units of the target;
		// selectedElement then resets to -1.
		if (this.progress == 1f && this.selectedElement >= 0 && Mathf.Abs( move ) < 20) {
			this.SelectElement.Invoke( this.selectedElement );
			this.lastSelectedElement = this.selectedElement;
			this.selectedElement = -1;
		}
	}

	public void OnDragStart() {
		this.dragging = true;
        this.dragPoints = new List<Vector3>();
        this.dragPoints.Add(this.content.localPosition);
	}

	public void OnDragStop() {
		this.dragging = false;
        float speed = 0;
        if(this.dragPoints.Count > 1)
        {
			if (this.isVertical) {
				// Speed is the content's change between the last two recorded drag points.
				speed = (this.dragPoints[this.dragPoints.Count - 1] - this.dragPoints[this.dragPoints.Count - 2]).y;
			} else {
				speed = (this.dragPoints[this.dragPoints.Count - 1] - this.dragPoints[this.dragPoints.Count - 2]).x;
			}
        }

		//Игра в привязки
		var index = Mathf.Max( 0, Mathf.Min( this.content.childCount - 1, this.isVertical ? (int)this.content.localPosition.y / (int)( this.cellSize.y + this.cellSpacing.y) : - (int)this.content.localPosition.x / (int)(this.cellSize.x + this.cellSpacing.x )));
		// A fast flick that lands back on the last selected cell steps one cell in the flick
		// direction; forward is negative speed across, positive speed down a vertical grid.
		if (Mathf.Abs(speed) > 30 && this.lastSelectedElement == index)
		{
			if (this.isVertical ? speed > 0 : speed < 0)
			{
				index = Mathf.Min( this.content.childCount - 1, index + 1 );
			}
			else
			{
				index = Mathf.Max( 0, index - 1 );
			}
		}
		// The index is the content offset divided by the cell pitch, truncated and clamped to the
		// child range. For example, a horizontal offset of -470 with 200-unit cells and 20 spacing
		// gives index 2.
		this.UpdatePosition( index );
	}

	public void OnDrag() {
		this.dragPoints.Add(this.content.localPosition);
	}

	public void UpdatePosition(int index) {
		if (this.isVertical) {
			// Targets the cell's centre: horizontal index 2 with 200-unit cells and 20 spacing
			// gives -100 - 440 = -540. Resetting progress restarts the blend toward the new
			// target.
			this.targetPosition = this.cellSize.y * 0.5f + index * ( this.cellSize.y + this.cellSpacing.y );
		} else {
			this.targetPosition = -this.cellSize.x * 0.5f - index * ( this.cellSize.x + this.cellSpacing.x );
		}
		this.selectedElement = index;
		this.progress = 0;
	}
}
