// Stand-in for the Unity engine.
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		/// <summary>
		/// Fixed here; Unity reports the hardware.
		/// </summary>
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}
}
