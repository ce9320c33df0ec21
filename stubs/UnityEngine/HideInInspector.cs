// Stand-in for the Unity engine: the HideInInspector attribute.

using System;

namespace UnityEngine
{
	public partial class HideInInspector : Attribute
	{
		public HideInInspector() { }
	}
}
