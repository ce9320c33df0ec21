// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Material : Object
	{
		public Material(Material source) { throw new NotImplementedException(); }
		public Material(Shader shader) { throw new NotImplementedException(); }
		public void SetColor(string name, Color color) { throw new NotImplementedException(); }
		public void SetFloat(string name, float value) { throw new NotImplementedException(); }
		public void SetTexture(string name, Texture value) { throw new NotImplementedException(); }
	}
}
