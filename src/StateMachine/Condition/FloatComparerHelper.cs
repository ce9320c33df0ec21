/*
 * Evaluates a against b with the chosen comparer; any comparer value not listed gives a >= b.
 */
namespace StateMachine.Condition
{
	public static class FloatComparerHelper
	{
		public static bool Compare(FloatComparer comparer, float a, float b)
		{
			switch (comparer) {
			case FloatComparer.Less: return a < b;
			case FloatComparer.Greater: return a > b;
			// Exact equality, with no tolerance.
			case FloatComparer.Equal: return a == b;
			case FloatComparer.NotEqual: return a != b;
			case FloatComparer.LessOrEqual: return a <= b;
			default: return a >= b;
			}
		}
	}
}
