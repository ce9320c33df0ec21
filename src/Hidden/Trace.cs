/*
 * On-screen debug log. Text collects in the static showed_text. Show destroys any previous overlay
 * and creates a new GameObject whose Trace copies that text and draws it in a box each OnGUI. Log
 * appends and redraws an open overlay, Append and Error also open it, and Tap toggles it, trimming
 * the log when closing.
 */
using UnityEngine;

namespace Hidden {
	public class Trace : MonoBehaviour {
		public string text;
		private static GUIStyle _traceStyle;


		public static GameObject objectShowed;
		public static string showed_text = string.Empty;
		
		public GUIStyle traceStyle { 
			get {
				if (_traceStyle != null)
					return _traceStyle;

				// Built once and cached statically, so sizes follow the screen height at first
				// use: 1000 px gives font size 20 and padding 50.
				_traceStyle = new GUIStyle(GUI.skin.button);
				_traceStyle.normal.textColor = Color.white;
				_traceStyle.alignment = TextAnchor.UpperLeft;
				_traceStyle.wordWrap = true;
				_traceStyle.fontSize = (int)Mathf.Round(Screen.height / 50);
				_traceStyle.fontStyle = FontStyle.Bold;
				_traceStyle.padding = new RectOffset(Screen.height / 20, Screen.height / 20, Screen.height / 20, Screen.height / 20);

				return _traceStyle;
			}
		}
		public void OnGUI() {
			var w = Screen.width * 0.5f;
			var h = Screen.height * 0.8f;
			var rect = new Rect(Screen.height * 0.1f, Screen.height * 0.1f, w, h);
			GUI.Box(rect, text, traceStyle);
		}

		public static void Log(string text) {
			showed_text += "\n" + text;
			if (objectShowed != null)
				Trace.Show(string.Empty);
		}

		public static void Error(string text) {
			Debug.LogError(text);
			Trace.Append(text);
		}

		public static void Append(string text) {
			Trace.Log(text);
			if (objectShowed == null)
				Trace.Show(string.Empty);
		}

		public static void Tap(string text = "") {
			if (objectShowed != null) {
				Trace.Hide();
				// Closing keeps the log only when it has more than 20 non-empty lines, cutting the
				// text up to and including its first 20 newlines; otherwise the log is emptied.
				if (showed_text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries).Length > 20) {
					for (int i = 0; i < 20; i++)
						showed_text = showed_text.Substring(showed_text.IndexOf("\n")+1);
					
				}
				else
					showed_text = string.Empty;
			} else {
				Trace.Show(text);
			}
		}

		public static void Show(string text = "") {
			if (objectShowed != null)
				GameObject.Destroy(objectShowed);
			objectShowed = new GameObject();
			var tr = objectShowed.AddComponent<Trace>();
			// An empty or null argument keeps the accumulated text.
			if (text != null && text != string.Empty)
				showed_text = text;
				
			tr.text = showed_text;
		}

		public static void Hide() {
			GameObject.Destroy(objectShowed);
			objectShowed = null;
		}

		public static void Clear(string text = "") {
			Trace.showed_text = text;
		}
	}
}
