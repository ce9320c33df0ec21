/// <summary>
/// Lists map window modes, where NORMAL is another name for GRIND (0).
/// </summary>
public enum MapWindowMode
{
	GRIND   = 0,
	TRAVEL  = 1,
	NORMAL  = GRIND
}
