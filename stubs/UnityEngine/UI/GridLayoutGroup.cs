// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public partial class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public GridLayoutGroup.Constraint constraint;
		public int constraintCount = 2;
		public Vector2 spacing;
		public enum Constraint
		{
			Flexible,
			FixedColumnCount,
			FixedRowCount,
		}
	}
}
