/// <summary>
/// Separates normal locations (0) from Lilobus locations (1).
/// </summary>
public enum LocationType 
{
	NORMAL = 0,
	LILOBUS = 1,
};
