// Stand-in for the Unity engine.

namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random random = new System.Random();
		public static int seed { set { random = new System.Random(value); } }
		/// <summary>
		/// Unlike Unity, max is never returned.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * (float)random.NextDouble(); }
		public static int Range(int min, int max) { return min < max ? random.Next(min, max) : min; }
	}
}
