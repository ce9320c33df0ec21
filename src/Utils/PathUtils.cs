namespace Utils
{
	public static class PathUtils
	{
		/// <summary>
		/// Joins asset path parts with '/'.
		/// </summary>
		public static string Combine(this string[] parts)
		{
			return PathExtension.Combine(parts);
		}
	}
}
