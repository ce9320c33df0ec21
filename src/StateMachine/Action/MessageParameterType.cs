/*
 * Lists the value types a message parameter can carry, starting with None.
 */
namespace StateMachine.Action
{
	public enum MessageParameterType
	{
		None,
		Int,
		Float,
		String,
		Object
	}
}
