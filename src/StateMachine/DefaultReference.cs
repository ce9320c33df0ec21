/*
 * Lists the default reference modes: none, owner or required.
 */
namespace StateMachine
{
	public enum DefaultReference
	{
		None,
		Owner,
		Required
	}
}
