// Stand-in for the Unity engine: the application's paths, platform facts, log event, OpenURL and Quit.
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static string absoluteURL { get; set; } = "";
		public static string dataPath { get; private set; }
		public static bool isConsolePlatform { get; set; }
		public static bool isEditor { get { return false; } }
		// Only this machine is reachable (see WWW and HTTP.Request), so there is no internet.
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static bool isMobilePlatform { get; set; } = true;
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get; set; }
		public static string persistentDataPath { get; private set; }
		public static string streamingAssetsPath { get; private set; }
		// The machine's language (on Linux LANG or LC_ALL), as Unity reads the device's.
		public static SystemLanguage systemLanguage { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" ? SystemLanguage.English : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.Unknown;
		public static int targetFrameRate { get; set; }
		public static string temporaryCachePath { get; private set; }
		public static string version { get; set; } = "1.0";
		public static event Application.LogCallback logMessageReceived;

		// What the game asked of the platform, for tests to see.
		public static string lastOpenedURL { get; private set; }
		public static bool quitRequested { get; private set; }

		// Sets the data folder (streamingAssetsPath is its StreamingAssets) and the writable folder that
		// holds persistentDataPath and temporaryCachePath.
		public static void SetPaths(string dataFolder, string writableFolder)
		{
			dataPath = dataFolder;
			streamingAssetsPath = Path.Combine(dataFolder, "StreamingAssets");
			persistentDataPath = Directory.CreateDirectory(Path.Combine(writableFolder, "persistent")).FullName;
			temporaryCachePath = Directory.CreateDirectory(Path.Combine(writableFolder, "cache")).FullName;
			PlayerPrefs.Unload();
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			var h = logMessageReceived;
			if (h != null)
				h(condition, stackTrace, type);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			lastOpenedURL = url;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
		}
	}
}
