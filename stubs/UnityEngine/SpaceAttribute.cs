// Stand-in for the Unity engine: the Space inspector attribute.

using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public partial class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}
}
