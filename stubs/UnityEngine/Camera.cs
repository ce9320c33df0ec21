// Stand-in for the Unity engine.

namespace UnityEngine
{
	// Renders nothing; projects with a plain perspective (or orthographic) view along its transform's
	// forward axis onto a screen of Screen.width x Screen.height pixels.
	public partial class Camera : Behaviour
	{
		float? fixedAspect;
		public float aspect { get { return fixedAspect ?? (float)Screen.width / Screen.height; } set { fixedAspect = value; } }
		public Color backgroundColor;
		public int cullingMask = -1;
		public static Camera current { get { return null; } }
		public DepthTextureMode depthTextureMode;
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderingPath renderingPath;
		public RenderTexture targetTexture;
		public void Render() { }
		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfView()
		{
			float h = orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		// The point at the given viewport position and distance in front of the camera.
		Vector3 ViewportToWorld(Vector3 v)
		{
			Vector2 half = HalfView();
			float scale = orthographic ? 1f : v.z;
			return transform.position + transform.rotation * new Vector3((2f * v.x - 1f) * half.x * scale, (2f * v.y - 1f) * half.y * scale, v.z);
		}
		Vector3 ScreenToViewport(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorld(ScreenToViewport(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorld(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorld(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView();
			float scale = orthographic ? 1f : local.z;
			return new Vector3((local.x / (half.x * scale) + 1f) * 0.5f, (local.y / (half.y * scale) + 1f) * 0.5f, local.z);
		}
	}
}
