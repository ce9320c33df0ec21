// Stand-in for the Unity engine: the Header inspector attribute.

using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public partial class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}
}
