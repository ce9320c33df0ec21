// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityEngine.UI
{
	public partial class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; }
		public GridLayoutGroup.Constraint constraint { get; set; }
		public int constraintCount { get; set; }
		public Vector2 spacing { get; set; }
		public enum Constraint
		{
			FixedColumnCount,
			FixedRowCount,
		}
	}
}
