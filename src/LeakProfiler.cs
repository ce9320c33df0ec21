/*
 * Draws an on-screen box with the managed heap size and the twenty most numerous Unity object
 * types, recounting at most once per second.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class LeakProfiler : MonoBehaviour {
	
	float nextRefresh;
	Dictionary<System.Type, int> types = new Dictionary<System.Type, int>();
	float heapSize;
	
	void OnGUI () {
		if(Time.time > nextRefresh) {
			nextRefresh = Time.time + 1;
			// Passing true forces a collection before measuring; dividing by 1048576 gives
			// megabytes.
			heapSize = GC.GetTotalMemory(true) / 1048576f;
			
			types.Clear();
			foreach (UnityEngine.Object o in Resources.FindObjectsOfTypeAll<UnityEngine.Object>()) {
				System.Type type = o.GetType();
				if (types.ContainsKey(type))
					types[type]++;
				else
					types[type] = 1;
			}
		}

		// Sorting runs again on every OnGUI call, but only over the cached counts.
		var sorted = types.OrderByDescending(kp => kp.Value)
			.Select(kp => kp.Key + ": " + kp.Value);
		string text = "Heap size: " + heapSize.ToString("F") + "\n";

		int count = 20;
		foreach(var row in sorted) {
			// Pre-decrement lets 20 rows through.
			if(--count < 0)
				break;
			text += row + "\n";
		}

		GUIStyle style = GUI.skin.GetStyle("Box");
		style.alignment = TextAnchor.UpperLeft;

		GUI.Box(new Rect(10,10,300,500), text, style);
	}
}
