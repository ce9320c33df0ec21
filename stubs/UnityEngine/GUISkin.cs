// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GUISkin : ScriptableObject
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle button = new GUIStyle();
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue(styleName, out style))
				styles[styleName] = style = new GUIStyle();
			return style;
		}
	}
}
