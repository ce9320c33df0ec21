// The start: does Unity's part for the game (paths, scene 0 "Loading", frames in real time, the player's input).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Host
{
	// Arguments: [data folder] [writable folder]; commands on standard input: click <path>, press <path>, release <path>,
	// rightclick, key <KeyCode> (pressed for one frame), wait <seconds>, dump, quit.
	public static void Main(string[] args)
	{
		string data = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
		string home = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "game-host"));
		Application.SetPaths(data, home);
		Application.LoadLevel(0);
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Preloader"));

		var input = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) input.Add(l); input.Add("quit"); }) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		double last = 0, resume = 0;
		KeyCode? held = null;
		while (!Application.quitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)(now - last));
			last = now;
			// A key pressed by the last command has been held for the frame just run.
			if (held != null)
			{
				Input.SetKey(held.Value, false);
				held = null;
			}
			string line;
			if (now >= resume && input.TryTake(out line))
			{
				var cmd = line.Trim().Split(new[] { ' ' }, 2);
				var arg = cmd.Length > 1 ? cmd[1].Trim() : "";
				if (cmd[0] == "quit")
					break;
				if (cmd[0] == "wait")
					resume = now + double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
				else if (cmd[0] == "dump")
					Console.Write(Screen());
				else if (cmd[0] == "click" || cmd[0] == "press" || cmd[0] == "release")
				{
					var go = GameObject.Find(arg);
					if (go == null)
						Console.WriteLine("no active object " + arg);
					else if (cmd[0] == "click")
						PointerInput.Click(go);
					else if (cmd[0] == "press")
						PointerInput.Down(go);
					else
						PointerInput.Up(go);
				}
				else if (cmd[0] == "key")
				{
					KeyCode key;
					if (!Enum.TryParse(arg, out key))
						Console.WriteLine("no key " + arg);
					else
					{
						Input.SetKey(key, true);
						held = key;
					}
				}
				else if (cmd[0] == "rightclick")
				{
					Input.SetMouseButton(1, true);
					Input.SetMouseButton(1, false);
				}
				else if (cmd[0] != "")
					Console.WriteLine("commands: click|press|release <object path>, rightclick, key <KeyCode>, wait <seconds>, dump, quit");
			}
			Thread.Sleep(15);
		}
		// Unity writes the player preferences when the application quits.
		PlayerPrefs.Save();
	}

	// The shown objects under the UI canvases with their texts, one a line, by the path a click takes. The
	// loading screen counts as shown while the Preloader says so; a group faded out by its own code is not shown.
	public static string Screen()
	{
		var sb = new StringBuilder();
		foreach (var root in Engine.RootObjects)
			if (root.GetComponent<Canvas>() != null && (root.GetComponent<Preloader>() == null || Preloader.instance.visible || Application.loadedLevel == 0))
				Dump(root.transform, root.name, sb);
		foreach (var box in GUI.boxes)
			sb.Append("GUI.Box: ").AppendLine(box.Replace("\n", " / "));
		return sb.ToString();
	}

	static void Dump(Transform t, string path, StringBuilder sb)
	{
		var group = t.GetComponent<CanvasGroup>();
		if (!t.gameObject.activeInHierarchy || group != null && group.alpha == 0 && t.GetComponent<Animator>() == null)
			return;
		var tmp = t.GetComponent<TMPro.TextMeshProUGUI>();
		var ui = t.GetComponent<UnityEngine.UI.Text>();
		var field = t.GetComponent<UnityEngine.UI.InputField>();
		var text = tmp != null ? tmp.text : ui != null ? ui.text : field != null ? field.text : null;
		sb.Append(path);
		if (!string.IsNullOrEmpty(text))
			sb.Append(": ").Append(text.Replace("\n", " / "));
		sb.AppendLine();
		foreach (Transform c in t)
			Dump(c, path + "/" + c.name, sb);
	}
}
