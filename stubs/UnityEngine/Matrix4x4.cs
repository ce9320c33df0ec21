// Stand-in for the Unity engine.
using N = System.Numerics;

namespace UnityEngine
{
	public partial struct Matrix4x4
	{
		// m.M(r+1)(c+1) is Unity's m<r><c>; points are columns.
		N.Matrix4x4 m;
		Matrix4x4(N.Matrix4x4 m) { this.m = m; }
		public Matrix4x4 inverse { get { N.Matrix4x4 i; N.Matrix4x4.Invert(m, out i); return new Matrix4x4(i); } }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4(new N.Matrix4x4(c0.x, c1.x, c2.x, pos.x, c0.y, c1.y, c2.y, pos.y, c0.z, c1.z, c2.z, pos.z, 0f, 0f, 0f, 1f));
		}
		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) { return new Matrix4x4(lhs.m * rhs.m); }
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = m.M41 * p.x + m.M42 * p.y + m.M43 * p.z + m.M44;
			return MultiplyPoint3x4(p) / w;
		}
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(m.M11 * p.x + m.M12 * p.y + m.M13 * p.z + m.M14, m.M21 * p.x + m.M22 * p.y + m.M23 * p.z + m.M24, m.M31 * p.x + m.M32 * p.y + m.M33 * p.z + m.M34);
		}
	}
}
