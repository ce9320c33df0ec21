/*
 * Drives a persistent camera rig. While a player exists, the rig pans along x within thresholds
 * measured once at startup and tilts its pitch from the player's z; otherwise it aims for the
 * default pose. ResetCamera, AlignWith and SetZoom each start a Damper that eases the pose toward
 * either the game-view target or a fixed pose, and the field of view toward BASE_FOV divided by
 * the zoom, over a given time. When the alignment Damper is done in game-view mode, Update closes
 * half the remaining gap to the target each frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("")]
public class CameraSingleton : Singleton<CameraSingleton>
{
	private static float ROOM_SIZE = 13;
	private static float BASE_FOV = 30;
	private static float BASE_TANGAGE = 40;

	[NonSerialized]
	public Camera cam;
	/// <summary>
	/// These stay at ±1 until Start measures the visible floor.
	/// </summary>
	private float leftThreshold = -1, rightThreshold = 1;

	public float autoTangageMin;
	public float autoTangageMax;
	
	public bool lockCamera = true;
	public float speed = 1;
	public Vector3 defaultPosition =  new Vector3 (0f, 7.3f, -7.6f);
	Vector3 targetPosition = new Vector3 (0f, 7.3f, -7.6f);
	public Quaternion defaultRotation = Quaternion.Euler (BASE_TANGAGE, 0f, 0f);
	Quaternion targetRotation = Quaternion.Euler (BASE_TANGAGE, 0f, 0f);
	
	/// <summary>
	/// A default Damper has a total of 0, so Damp returns 1 without advancing and Complete stays
	/// false. Until one of the reset, align or zoom calls assigns a Damper, Update snaps straight
	/// to its targets every frame, and a time of 0 behaves the same way.
	/// </summary>
	Damper alignmentDamper;
	Vector3 aligmentPosition = Vector3.zero;
	Quaternion aligmentRotation = Quaternion.identity;
	bool alignToGameView = true;
	
	Damper zoomDamper;
	float zoom = 1;
	

	protected override void Init()
	{
		cam = GetComponentInChildren<Camera>();
		
		ResetToDefaultPosition();
	}
	
	public IEnumerator Start ()
	{
		ResetToDefaultPosition ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		ResetToDefaultPosition ();

		// The ray through the right edge at mid-height meets the y=0 floor at worldPoint, and the
		// room half-width minus its x is how far the camera may shift sideways. Example: a hit at
		// x 4.5 gives 6.5 − 4.5 = 2, so the thresholds are −2 and 2; a hit beyond 6.5 clamps both
		// to 0.
		Plane floor = new Plane (Vector3.up, Vector3.zero);
		float halfSize = ROOM_SIZE * 0.5f;
		float dist = 0;
		Ray ray = cam.ViewportPointToRay (new Vector3 (1, 0.5f, 1));
		floor.Raycast (ray, out dist);
		Vector3 worldPoint = ray.GetPoint (dist);
		rightThreshold = Mathf.Max (0, halfSize - worldPoint.x);
		leftThreshold = -rightThreshold;
		Debug.Log("Cimera right middle point in world: " + worldPoint + ", Threshold: " + leftThreshold.ToString("F") + ", " + rightThreshold.ToString("F"));
	}
	
	public void Reset()
	{
		ResetToDefaultPosition ();
	}
	
	public void ResetToDefaultPosition()
	{
		// With lockCamera off, the pose and field of view are left untouched.
		if (lockCamera)
		{
			transform.position = defaultPosition;
			transform.rotation = defaultRotation;
			cam.fieldOfView = BASE_FOV;
		}
	}
	
	public void ResetCamera (float time, EasingType resetEasing = EasingType.Linear)
	{
		// Zoom 1 makes the zoom Damper ease back to BASE_FOV, while alignToGameView makes the
		// alignment Damper head for the game-view target rather than the copied pose.
		zoom = 1;
		zoomDamper = new Damper(time, resetEasing);
		alignmentDamper = new Damper(time, resetEasing);
		aligmentPosition = transform.position;
		aligmentRotation = transform.rotation;
		alignToGameView = true;
	}
	
	public void AlignWith (Vector3 position, Quaternion rotation, float time, EasingType easing = EasingType.Linear)
	{
		aligmentPosition = position;
		aligmentRotation = rotation;
		alignmentDamper = new Damper(time, easing);
		alignToGameView = false;	
	}
	
	public void SetZoom (float zoom, float time, EasingType easing = EasingType.Linear)
	{
		this.zoom = zoom;
		zoomDamper = new Damper(time, easing);
	}

	public void Update ()
	{
		if (PlayerController.HasInstance) 
		{
			float x = PlayerController.instance.transform.position.x;
			// Maps player x onto 0..1 over a span of 9 centred on 0. Example: x 2.25 gives t 0.75,
			// so newX lies three quarters of the way from leftThreshold to rightThreshold;
			// Mathf.Lerp clamps a t outside 0..1.
			float t = x/9 + 0.5f;
			float newX = Mathf.Lerp (leftThreshold, rightThreshold, t);
			// The target x moves only a speed × deltaTime fraction toward newX each frame, which
			// smooths the pan.
			targetPosition = new Vector3(Mathf.Lerp(targetPosition.x, newX, Time.deltaTime * speed), targetPosition.y, targetPosition.z);
			
			// The pitch offset is twice the player z, clamped to the range
			// autoTangageMin..autoTangageMax, and is taken off the base 40 degrees. Example: z 3
			// with range 0..10 gives an offset of 6, so the pitch heads for 34.
			float dTangage = Mathf.Max (autoTangageMin, Mathf.Min (PlayerController.instance.transform.position.z*2, autoTangageMax));
			targetRotation = Quaternion.Euler(Mathf.Lerp(targetRotation.eulerAngles.x, BASE_TANGAGE - dTangage, Time.deltaTime * speed), targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
		}
		else
		{
			targetPosition = defaultPosition;
			targetRotation = defaultRotation;
		}
		
		if (!zoomDamper.Complete)
		{
			var delta = zoomDamper.Damp(Time.deltaTime);
			// Lerping from the current field of view by the Damper fraction lands on BASE_FOV /
			// zoom when the curve ends, e.g. zoom 2 ends at 15 degrees.
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, BASE_FOV / zoom, delta);
		}

		if (!alignmentDamper.Complete)
		{
			var delta = alignmentDamper.Damp(Time.deltaTime);
			if (delta > 0)
			{
				var p = alignToGameView ? targetPosition : aligmentPosition;
				var r = alignToGameView ? targetRotation : aligmentRotation;
				transform.position = Vector3.Lerp(transform.position, p, delta);
				transform.rotation = Quaternion.Slerp(transform.rotation, r, delta);
			}
		}
		else if (alignToGameView)
		{
			// Once the alignment is done, following the game-view target closes half the remaining
			// gap each frame.
			transform.position = Vector3.Lerp(transform.position, targetPosition, 0.5f);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.5f);
		}
	}
	
	public void SetSkybox(Material mat)
	{
		// A null material removes any Skybox component from the camera; otherwise one is added if
		// absent and given the material.
		var skybox = cam.GetComponent<Skybox>();
		if (mat == null)
		{
			if (skybox != null)
				Destroy(skybox);
			return;
		}
		if (skybox == null)
			skybox = cam.gameObject.AddComponent<Skybox>();
		skybox.material = mat;
	}

	public Vector3 WorldToViewportPoint(Vector3 world)
	{
		return cam.WorldToViewportPoint(world);
	}

	/// <summary>
	/// Eased interpolation helper: each Damp returns the fraction of the remaining gap to close
	/// this frame, so repeated Lerps from the current value still follow the easing curve.
	/// </summary>
	struct Damper
	{
		float remaning;
		float elapsed;
		EasingType easing;
		
		public Damper(float remaning, EasingType easing = EasingType.Linear)
		{
			this.remaning = remaning;
			this.elapsed = 0;
			this.easing = easing;
		}
		
		/// <summary>
		/// Complete only once elapsed time passes the duration; remaning exactly 0 still counts as
		/// running.
		/// </summary>
		public bool Complete { get { return remaning < 0; } }
		
		public float Damp(float delta)
		{
			// total is the original duration. A total of zero or less returns 1 and leaves the
			// counters as they are, so such a Damper never becomes Complete.
			var total = remaning + elapsed;
			if (total <= 0)
				return 1;
			var time = elapsed / total;
			// damped = easing(time + delta / total) - easing(time)
			var damped_0 = Easing.EaseInOut(time, easing);
			var damped = Easing.EaseInOut(Mathf.Min(1, time + delta / total), easing) - damped_0;
			// Dividing the eased step by the part of the curve not yet covered gives the fraction
			// of the remaining gap. Example: if the curve gives 0.5 at time 0.5 and 0.75 at 0.75,
			// that step returns 0.25 / 0.5 = 0.5.
			float result = damped_0 < 1 ? damped / (1 - damped_0) : 1;
			// The counters advance after the result is computed, so the first call measures from
			// time 0.
			remaning -= delta;
			elapsed += delta;
			return result;
		}
	}
}
