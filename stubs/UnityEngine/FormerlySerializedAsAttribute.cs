// Stand-in for the Unity engine: the FormerlySerializedAs attribute (an old field name).

using System;

namespace UnityEngine.Serialization
{
	public partial class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
