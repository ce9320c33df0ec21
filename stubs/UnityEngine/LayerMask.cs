// Stand-in for the Unity engine.
using System;

namespace UnityEngine
{
	public partial struct LayerMask
	{
		// The engine's built-in layers, then the project's own layers from 8 on.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "CastShadows", "DoNotOutline", "DoNotOverlay" };
		public int value { get; set; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}
}
