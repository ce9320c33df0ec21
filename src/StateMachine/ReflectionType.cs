/*
 * Chooses which members reflection looks at: fields, properties, both, or methods.
 */
namespace StateMachine
{
	public enum ReflectionType
	{
		Fields,
		Properties,
		FieldsAndProperties,
		Methods
	}
}
