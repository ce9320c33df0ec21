// Stand-in for the Unity engine: the Range inspector attribute.

namespace UnityEngine
{
	public partial class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
