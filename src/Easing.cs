using UnityEngine;

/// <summary>
/// Ease-in-out curves over t in [0,1]: f(0) = 0, f(1) = 1, rising.
/// </summary>
public static class Easing
{
	public static float EaseInOut(float t, EasingType type)
	{
		switch (type)
		{
		case EasingType.Step:
			return t < 0.5f ? 0 : 1;
		case EasingType.Linear:
			return t;
		case EasingType.Sine:
			return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
		}
		// Quadratic (3) to Quintic (6) are the powers 2 to 5.
		int power = (int)type - 1;
		return t < 0.5f ? 0.5f * (float)System.Math.Pow(2 * t, power) : 1 - 0.5f * (float)System.Math.Pow(2 * (1 - t), power);
	}
}
