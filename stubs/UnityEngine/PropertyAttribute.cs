// Stand-in for the Unity engine: the base of inspector attributes.

using System;

namespace UnityEngine
{
	public abstract partial class PropertyAttribute : Attribute
	{
	}
}
