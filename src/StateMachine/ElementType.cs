/*
 * Numbers the element value types explicitly from Int 0 to SystemObject 8.
 */
namespace StateMachine
{
	public enum ElementType
	{
		Int = 0,
		Float = 1,
		String = 2,
		Object = 3,
		Vector2 = 4,
		Vector3 = 5,
		Bool = 6,
		Color = 7,
		SystemObject = 8
	}
}
