// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Fed by the host or a test: what is set now is seen from the next frame on. A press is "down"
	// and a release "up" for the one frame that first sees it.
	public static partial class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly List<(string name, bool pressed, int frame)> pending = new List<(string, bool, int)>();
		static int frame = -1;
		static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static void SetKey(KeyCode key, bool pressed) { Feed("key" + key, pressed); }
		public static void SetMouseButton(int button, bool pressed) { Feed("mouse" + button, pressed); }
		public static void SetButton(string buttonName, bool pressed) { Feed("button" + buttonName, pressed); }
		public static void SetTouches(params Touch[] now) { touches = now; }
		static void Feed(string name, bool pressed)
		{
			lock (pending)
				pending.Add((name, pressed, Time.frameCount));
		}
		static HashSet<string> Seen(HashSet<string> set)
		{
			lock (pending)
			{
				if (frame != Time.frameCount)
				{
					frame = Time.frameCount;
					down.Clear();
					up.Clear();
				}
				pending.RemoveAll(p =>
				{
					if (p.frame >= frame)
						return false;
					if (p.pressed ? held.Add(p.name) : held.Remove(p.name))
						(p.pressed ? down : up).Add(p.name);
					return true;
				});
			}
			return set;
		}
		public static bool anyKeyDown { get { return Seen(down).Count > 0; } }
		public static int touchCount { get { return touches.Length; } }
		/// <summary>
		/// A button name that was never fed just reads false here, where Unity throws an
		/// ArgumentException for a button not set up in its input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return Seen(down).Contains("button" + buttonName); }
		public static bool GetButtonUp(string buttonName) { return Seen(up).Contains("button" + buttonName); }
		public static bool GetKey(KeyCode key) { return Seen(held).Contains("key" + key); }
		public static bool GetKeyDown(KeyCode key) { return Seen(down).Contains("key" + key); }
		public static bool GetKeyUp(KeyCode key) { return Seen(up).Contains("key" + key); }
		public static bool GetMouseButton(int button) { return Seen(held).Contains("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return Seen(down).Contains("mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return Seen(up).Contains("mouse" + button); }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
