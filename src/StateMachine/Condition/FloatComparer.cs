/*
 * Lists the six comparison operators used to compare float values.
 */
namespace StateMachine.Condition
{
	public enum FloatComparer
	{
		Less,
		Greater,
		Equal,
		NotEqual,
		LessOrEqual,
		GreaterOrEqual
	}
}
