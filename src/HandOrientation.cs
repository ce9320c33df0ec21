/// <summary>
/// Lists hand corner placements, with Disabled first as the default zero value.
/// </summary>
public enum HandOrientation
{
	Disabled,
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight,
}
