/*
 * Gives elapsed wall-clock seconds since the class's static start time, using DateTime.Now.
 */
using System;

public static class TrueTime {

    private static DateTime startTime = DateTime.Now;

	public static float realtimeSinceStartup { 
        get {
            TimeSpan elapsedTime = DateTime.Now.Subtract(startTime);
            return (float)elapsedTime.TotalSeconds;
        }
	}
}
