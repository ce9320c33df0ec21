// Stand-in for the Unity engine: the frame clock, advanced by Engine.Step.
namespace UnityEngine
{
	public static partial class Time
	{
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledTime += dt;
			// Unlike Unity's wall clock, this grows only by stepped frames.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			frameCount = 0;
			deltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
		}
	}
}
