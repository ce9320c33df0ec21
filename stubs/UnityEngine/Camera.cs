// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float aspect { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; }
		public static Camera current { get; }
		public DepthTextureMode depthTextureMode { get; set; }
		public float farClipPlane { get; set; }
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public RenderingPath renderingPath { get; set; }
		public RenderTexture targetTexture { get; set; }
		public void Render() { throw new NotImplementedException(); }
		public Ray ScreenPointToRay(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { throw new NotImplementedException(); }
		public Ray ViewportPointToRay(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 WorldToViewportPoint(Vector3 position) { throw new NotImplementedException(); }
	}
}
