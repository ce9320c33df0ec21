/*
 * Stores a target ambient colour and, for a positive timeout, blends RenderSettings.ambientLight
 * toward it from the colour captured at the call, one step per UpdateAmbient; a zero or negative
 * timeout applies it at once. ApplyAmbient writes either the stored colour or the supplied
 * default, depending on the custom flag.
 */
using UnityEngine;

public class AmbientLightController
{
	protected Color ambientLightCustom;
	protected Color ambientLightPrevious;
	protected bool ambientLightIsCustom = false;
	protected float ambientLightTimeout  = 0f;
	protected float ambientLightChangeStartTime = 0f;
	
	public void SetCustomAmbientLight(Color ambientLightCustom, float timeout)
	{
		this.ambientLightCustom = ambientLightCustom;
		this.ambientLightPrevious = RenderSettings.ambientLight;
		this.ambientLightChangeStartTime = Time.time;
		this.ambientLightTimeout = timeout;
		ambientLightIsCustom = true;
		if (timeout <= 0)
			RenderSettings.ambientLight = ambientLightCustom;
	}
	
	public void RestoreAmbientLight(Color ambientDefault, float timeout)
	{
		SetCustomAmbientLight(ambientDefault, timeout);
		// The flag is cleared after the blend is set up, so the blend toward the default still
		// runs, but ApplyAmbient then uses its own argument.
		ambientLightIsCustom = false;
	}
	
	public void ApplyAmbient(Color ambientDefault)
	{
		if (ambientLightIsCustom)
			RenderSettings.ambientLight = ambientLightCustom;
		else
			RenderSettings.ambientLight = ambientDefault;
	}
	
	public void UpdateAmbient()
	{
		if (ambientLightTimeout > 0)
		{
			// Example: timeout 2 and 1 second since the call give complete 0.5, halfway between
			// the previous and target colours. Clamp01 holds later frames at 1.
			float complete = Mathf.Clamp01((Time.time - ambientLightChangeStartTime) / ambientLightTimeout);
			var current = Color.Lerp(ambientLightPrevious, ambientLightCustom, complete);
			if (RenderSettings.ambientLight != current)
				RenderSettings.ambientLight = current;
			// Zeroing the timeout once the blend finishes stops further writes.
			if (complete == 1)
				ambientLightTimeout = 0;
		}
	}
}
