// Stand-in for the Unity engine: the ExecuteInEditMode attribute (editor only).

using System;

namespace UnityEngine
{
	public partial class ExecuteInEditMode : Attribute
	{
		public ExecuteInEditMode() { }
	}
}
