// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Keeps its shader and the values set on it.
	public partial class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		Material() { }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			values = new Dictionary<string, object>(source.values);
		}
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Shader shader;
		public void SetColor(string name, Color color) { values[name] = color; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
	}
}
