// Stand-in for the Unity engine: the RequireComponent attribute: AddComponent adds the named component first.

using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public partial class RequireComponent : Attribute
	{
		internal readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
