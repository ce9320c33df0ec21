/*
 * Recomputes a GridLayoutGroup's cell size so that a fixed number of columns or rows exactly fills
 * the RectTransform, with the spacing between them taken into account. Start caches both
 * components and sizes the grid once. After that, Unity's dimension-change callback resizes it
 * again, in edit mode too, and each resize queues a layout rebuild.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[ExecuteInEditMode]
public class GridSizeFilter : UIBehaviour
{
	GridLayoutGroup grid;
	RectTransform rectTransform;

	protected override void Start()
	{
		base.Start();
		grid = GetComponent<GridLayoutGroup>();
		rectTransform = GetComponent<RectTransform>();

		ResizeGrid();
	}

	public void ResizeGrid()
	{
		// Dimension changes can arrive before Start has cached the grid, and those calls do
		// nothing.
		if (grid == null)
			return;

		// With any other constraint mode, or on the unconstrained axis, the current cell size is
		// kept.
		var x = grid.cellSize.x;
		var y = grid.cellSize.y;

		if (grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
		{
			// The gaps between columns come off the width: width 300, 3 columns, spacing 15 gives
			// 100 - 10 = 90 per cell.
			x = rectTransform.rect.width / grid.constraintCount;

			if (grid.constraintCount > 1)
			{
				x -= grid.spacing.x * (grid.constraintCount - 1) / grid.constraintCount;
			}
		}

		if (grid.constraint == GridLayoutGroup.Constraint.FixedRowCount)
		{
			// Rows follow the same rule: height 200, 2 rows and spacing 10 give 100 - 5 = 95 per
			// cell.
			y = rectTransform.rect.height / grid.constraintCount;

			if (grid.constraintCount > 1)
			{
				y -= grid.spacing.y * (grid.constraintCount - 1) / grid.constraintCount;
			}
		}

		grid.cellSize = new Vector2(x, y);

		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
	}

	protected override void OnRectTransformDimensionsChange()
	{
		ResizeGrid();
	}
}
