// Stand-in for the Unity engine: the bundle cache (bundles are read from their files, nothing is cached).
namespace UnityEngine
{
	public static partial class Caching
	{
		public static int expirationDelay { get; set; }
		public static bool ready { get { return true; } }
	}
}
