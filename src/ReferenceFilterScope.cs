/// <summary>
/// Sets how widely a reference filter looks, from Any to AnyArgument.
/// </summary>
public enum ReferenceFilterScope
{
    Any,
    CurrentScene,
    CurrentLocation,
    AnyArgument
}
