// Stand-in for the Unity engine.
using System.Globalization;

namespace UnityEngine
{
	public partial struct Hash128
	{
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) : this() { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
		uint u0, u1, u2, u3;
		public bool isValid { get { return (u0 | u1 | u2 | u3) != 0; } }
		public static Hash128 Parse(string hashString)
		{
			string s = (hashString ?? "").PadRight(32, '0');
			uint[] u = new uint[4];
			for (int i = 0; i < 4; i++)
				u[i] = uint.Parse(s.Substring(i * 8, 8), NumberStyles.HexNumber);
			return new Hash128(u[0], u[1], u[2], u[3]);
		}
		public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
	}
}
