// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Hash128
	{
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) : this() { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
		uint u0, u1, u2, u3;
		public bool isValid { get { return (u0 | u1 | u2 | u3) != 0; } }
		public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
	}
}
