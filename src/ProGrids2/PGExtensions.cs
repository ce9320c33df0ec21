using UnityEngine;

namespace ProGrids2
{
	/**
	 *	Utility extensions not specific to ProGrids.
	 */
	public static class PGExtensions
	{
		/// <summary>
		/// Compares references only and stops at the first match. A null array throws.
		/// </summary>
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;

			return false;
		}

		/**
		 *	Returns distance x + y + z
		 */
		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		/**
		 *	True if point is within a cameras frustum.
		 */
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 v = cam.WorldToViewportPoint(point);
			// x and y run from 0 to 1 inside the view. A negative z means the point is behind the
			// camera.
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= 0f;
		}
	}
}
