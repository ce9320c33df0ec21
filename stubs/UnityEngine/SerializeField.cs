// Stand-in for the Unity engine: the SerializeField attribute: a non-public field that is serialized.

using System;

namespace UnityEngine
{
	public partial class SerializeField : Attribute
	{
		public SerializeField() { }
	}
}
