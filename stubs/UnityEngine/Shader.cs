// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// A shader is only its name here.
	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
				found[name] = s = new Shader { name = name };
			return s;
		}
	}
}
