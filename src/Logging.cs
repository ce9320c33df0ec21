/*
 * Runs the in-game debug console and remote log shipping. While the component is enabled, Unity
 * log lines reach the static OnLog handler, which drops filtered spam, tracks recent repeats and
 * queues a record with level, text, user, time and, for errors, the stack trace. Update starts
 * CheckQueue, which enforces a rolling send budget, folds consecutive duplicates, feeds the
 * on-screen buffer and, outside the editor, posts the record as a form. The static Trace to Error
 * helpers filter by a stored log level first.
 */
#pragma warning disable 0414
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using LogType = UnityEngine.LogType;
using TMPro;

public class Logging : Singleton<Logging>
{
	public const int TEXTMESHPRO_MESSAGE_MAX_LENGTH = 15000;

	public int bufferSize = 30;

	public GameObject messagePrefab;

	public RectTransform messages;

	public TextMeshProUGUI detailedMessage;

	[SerializeField]
	private GameObject[] panels;

	[SerializeField]
	private TextMeshProUGUI panelsTitle;

	private int currentPanel = 0;

	private LogLevel level
	{
		get
		{
			return Constants.PrefsPaths.LoggingLevel;
		}
		set { Constants.PrefsPaths.LoggingLevel = value; }
	}

	public void Log(LogLevel messageLevel, string genericMessage)
	{
		// Messages whose level sorts below the stored one, by enum value, are dropped.
		if (level > messageLevel)
		{
			return;
		}

		// OnLog sets log_catch when Unity forwards the line through logMessageReceived; if it
		// stays false the handler is not subscribed, so the line is passed to OnLog directly and
		// still gets queued.
		log_catch = false;

		switch (messageLevel)
		{
			case LogLevel.Trace:
			case LogLevel.Debug:
			case LogLevel.Info:
				UnityEngine.Debug.Log(genericMessage);
				break;
			case LogLevel.Warn:
				UnityEngine.Debug.LogWarning(genericMessage);
				break;
			case LogLevel.Error:
				UnityEngine.Debug.LogError(genericMessage);
				break;
		}

		if (!log_catch)
		{
			switch (messageLevel) 
			{
				case LogLevel.Trace:
				case LogLevel.Debug:
				case LogLevel.Info:
					OnLog(genericMessage, string.Empty, LogType.Log);		       
					break;
				case LogLevel.Warn:
					OnLog(genericMessage, string.Empty, LogType.Warning);
					break;
				case LogLevel.Error:
					OnLog(genericMessage, string.Empty, LogType.Error);
					break;
			}

		}


	}

	public void AddMessage(string message, string level, DateTime time)
	{
		// Обрезка длинных строк в многострочном тексте.

		if (message.Length > TEXTMESHPRO_MESSAGE_MAX_LENGTH)
		{
			message = message.Substring(0, TEXTMESHPRO_MESSAGE_MAX_LENGTH);
		}

		if (message.StartsWith("EMR"))  //  Избавиться от "EMR".
		{
			return;
		}

		// Example: a message at 14:05:09 becomes "(2:05:09) text"; the h format is 12-hour with no
		// AM/PM.
		message = "(" + time.ToString("h:mm:ss") + ") " + message;

		consoleMessages.Enqueue(message);
		consoleLevels.Enqueue(level);

		// One dequeue per add keeps both queues at bufferSize once full, and they stay
		// index-aligned.
		if (consoleMessages.Count > bufferSize)
		{                              //  Очистка старых записей.
			consoleMessages.Dequeue();
			consoleLevels.Dequeue();
		}

		if (isOpen)
		{
			ShowMessage(message, level);
		}
	}

	private void ShowMessage(string message, string level)
	{
		var handler = Instantiate(messagePrefab);
		handler.GetComponent<LoggingMessage>().message = message;
		handler.GetComponent<Image>().color = COLOR_LEVEL[level];

		handler.transform.SetParent(messages, false);
		var childCount = messages.childCount;

		if ( // Элементов получаем на один больше, чем надо - добавили новый.
		     childCount > bufferSize)
		{
			var oldestMessage = messages.GetChild(0);
			// Надежнее вроде через SetParent, чем через Destroy
			oldestMessage.gameObject.SetActive(false);
			// Detaching first drops childCount at once, since Destroy only takes effect at the end
			// of the frame.
			oldestMessage.transform.SetParent(null);
			Destroy(oldestMessage.gameObject);
		}
	}

	private bool isOpen { get { return group.alpha == 1; } }

	public static void Trace(string message)
	{
		if (HasInstance)
		{
			instance.Log(LogLevel.Trace, message);
		}
	}

	public static void Debug(string message)
	{
		if (HasInstance)
		{
			instance.Log(LogLevel.Debug, message);
		}
	}

	public static void Info(string message)
	{
		if (HasInstance)
		{
			instance.Log(LogLevel.Info, message);
		}
	}

	public static void Warn(string message)
	{
		if (HasInstance)
		{
			instance.Log(LogLevel.Warn, message);
		}
	}

	public static void Error(string message)
	{
		if (HasInstance)
		{
			// Errors also go to RemoteStatistic with quotes escaped and line breaks turned into
			// spaces, so the text stays on one line.
			RemoteStatistic.Exception(message.Replace("\"", "\\\"").Replace("\n", " ").Replace("\r", " "));
			instance.Log(LogLevel.Error, message);
		}
	}

	public void Start()
    {

        EventSystemSingleton.InstantiateSingleton();
        group = GetComponent<CanvasGroup>();
		UnityEngine.Debug.Log("Canvas group: " + group);
		SetPanel(0);
		detailedMessage.parseCtrlCharacters = false;
		if (Application.isEditor)
		{
			spamLimitSum = 1000;
		}

    }

	private void OnEnable()
	{
		Application.logMessageReceived += OnLog;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= OnLog;
	}

	private void SetPanel(int index)
	{
		currentPanel = index;
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i] == null)
			{
				continue;
			}
			if (i == index)
			{
				panels[i].SetActive(true);
				if (panelsTitle != null)
				{
					panelsTitle.text = panels[i].name;
				}
			}
			else
			{
				panels[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Keys cover both LogType and LogLevel names, so either kind of level string can be coloured.
	/// </summary>
	static Dictionary<string, Color> COLOR_LEVEL
		= new Dictionary<string, Color>
	{
		{LogType.Log .ToString(), Color.white},
		{LogType.Assert.ToString(), Color.white},
		{LogLevel.Info.ToString(), Color.white},
		{LogLevel.Nothing.ToString(), Color.white},
		{LogLevel.Trace.ToString(), Color.white},
		{LogLevel.Debug.ToString(), Color.white},
		{LogType.Warning.ToString(), Color.yellow},
		{LogLevel.Warn.ToString(), Color.yellow},
		{LogType.Error.ToString(), Color.Lerp(Color.white, Color.red, 0.5f)},
		{LogType.Exception.ToString(), Color.red},
	};

	public static void OnLog(string logString, string stackTrace, LogType type)
	{

		log_catch = true;

		if (logString.StartsWith("External Call:"))
		{
			return; // слишком частые логи, не надо присылать
		}
		if (!spamFilter.Contains(logString))
		{
			// lastLogs is a five-slot window of recent strings, with counts in lastLogCount: a
			// match bumps its count, otherwise the oldest slot is evicted. Example: one line
			// logged six times in a row is queued five times plainly, the sixth time as "SPAM:
			// ...", and is filtered after that.
			for (int i = 0; i < lastLogs.Count; i++)
			{
				if (lastLogs[i] == logString)
				{
					lastLogCount[i]++;
					if (lastLogCount[i] > spamFilterNumber)
					{
						spamFilter.Add(logString);
						lastLogs[i] = string.Empty;
						lastLogCount[i] = 0;
						logString = "SPAM: " + logString;
					}
					break;
				}
				else if (i == lastLogs.Count - 1)
				{
					lastLogs.RemoveAt(0);
					lastLogs.Add(logString);
					lastLogCount.RemoveAt(0);
					lastLogCount.Add(1);
				}
			}

			Dictionary<string, object> logMsg = new Dictionary<string, object>();
			logMsg["lvl"] = type.ToString();
			logMsg["msg"] = logString;
			logMsg["usr"] = RemoteBackend.externId;
			// Seconds since UnixAgeBegin in UTC; CheckQueue adds them back to the same epoch and
			// shows the console time in local time.
			logMsg["utc"] = (int)(DateTime.UtcNow - UnixAgeBegin).TotalSeconds;
			if (type == LogType.Error || type == LogType.Exception)
			{
				logMsg["ST"] = stackTrace;
			}
			// A colon at positions 1 to 14 turns the prefix into a title, e.g. "Net: timeout"
			// gives "Net".
			int titleIdx = logString.IndexOf(":");
			if (titleIdx > 0 && titleIdx < 15)
			{
				logMsg["title"] = logString.Substring(0, titleIdx);
			}
			logQueue.Enqueue(logMsg);
		}


	}

	bool IsAdminPanelAllowed()
	{
		return Config.DevGuiEnabled && (Storage.state != StorageState.OFFLINE);
	}

    public void Open()
	{
		// Without admin access the ChangePanel control is hidden and the view is reset to the
		// first panel.
		foreach (Transform child in transform.Find("Panel/Controls"))
		{
			if (child.name == "ChangePanel" && !IsAdminPanelAllowed())
			{
				child.gameObject.SetActive(false);
				SetPanel(0);
			}
		}

		group.interactable = true;
		group.blocksRaycasts = true;
		group.alpha = 1;

		// Rebuilds the rows from the buffer, oldest first; Close destroyed the previous rows, so
		// nothing is shown twice.
		var messages = consoleMessages.ToArray();
		var levels = consoleLevels.ToArray();
		for (int i = 0; i < messages.Length; i++)
		{
			ShowMessage(messages[i], levels[i]);
		}

	}

    public void Close()
	{
		// Children are removed from the end and detached before Destroy, which is deferred, so
		// childCount falls on each pass and the loop ends.
		while (messages.childCount > 0)
		{
			var child = messages.GetChild(messages.childCount - 1);
			child.gameObject.SetActive(false);
			child.transform.SetParent(null);
			Destroy(child.gameObject);
		}

		group.interactable = false;
		group.blocksRaycasts = false;
		group.alpha = 0;

		if (reloadGameOnClose)
		{
			reloadGameOnClose = false;
			Game.Reload(false);
		}
	}

	public void Clear()
	{
		consoleMessages.Clear();
		consoleLevels.Clear();
		foreach (Transform child in messages)
		{
			Destroy(child.gameObject);
		}
		AddMessage("ID: " + RemoteBackend.externId, LogType.Warning.ToString(), DateTime.Now);
	}

	public void Update()
	{
		// At most one CheckQueue runs at a time; it has no yield before its end, so it finishes
		// inside StartCoroutine and clears the flag in the same frame.
		if (inProgress)
		{
			return;
		}


		// Parsed as (right click with no touches) or (a fourth touch that just began with a tap
		// count of 5).
		if (Input.GetMouseButtonDown(1) && Input.touchCount == 0 || Input.touchCount > 3 && Input.GetTouch(3).phase == TouchPhase.Began && Input.GetTouch(3).tapCount == 5)
		{
			Open();
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		inProgress = true;
		StartCoroutine(CheckQueue());
	}

	private IEnumerator CheckQueue()
	{
		// spamCounter is a ring of per-second send counts. Example: at 23.4 s realtime curSecond
		// is 3, and slot 4, last used about nine seconds ago, is reset, so the sum covers roughly
		// the last ten seconds.
		int curSecond = Mathf.FloorToInt(TrueTime.realtimeSinceStartup) % spamCounter.Length;

		spamCounter[(curSecond + 1) % spamCounter.Length] = 0;
		int curSpamSum = 0;
		for (int i = spamCounter.Length - 1; i >= 0; i--)
		{
			curSpamSum += spamCounter[i];
		}

		// Past 500 queued records, only the oldest is kept, tagged with the limit, and the rest
		// are discarded.
		if (logQueue.Count > spamLimitQueue)
		{
			var msg = logQueue.Dequeue();
			msg["overflow_queue"] = spamLimitQueue;
			logQueue.Clear();
			logQueue.Enqueue(msg);
		}

		// A send needs the previous request finished, a queued record, budget left and storage not
		// offline; in the editor logWWW stays null, so only the other checks apply.
		if ((logWWW == null || logWWW.isDone) && logQueue.Count > 0 && curSpamSum < spamLimitSum && Storage.state != StorageState.OFFLINE)
		{
			var logMsg = logQueue.Dequeue();
			// remove repeats
			while (logQueue.Count > 0 && logQueue.Peek()["msg"] as string == logMsg["msg"] as string)
			{
				logQueue.Dequeue();
				// msg_dup counts the folded copies; past spamFilterNumber the text joins
				// spamFilter, so OnLog drops it from then on.
				logMsg["msg_dup"] = (logMsg.ContainsKey("msg_dup") ? (int)logMsg["msg_dup"] + 1 : 1);
				if ((int) logMsg["msg_dup"] > spamFilterNumber)
				{
					spamFilter.Add(logMsg["msg"] as string);
				}
			}
			spamCounter[curSecond]++;
			// Reaching the budget exactly tags the record and lowers the budget by 10, down to a
			// floor of 20: 50, 40, 30, 20, then 20 again.
			if (curSpamSum + 1 == spamLimitSum)
			{
				logMsg["overflow_sum"] = spamLimitSum;
				spamLimitSum = Mathf.Max(spamLimitSum - spamLimitReduce, spamLimitSumMin);
			}
			// The on-screen console is fed only here, so lines wait in logQueue while offline or
			// over budget; the stack trace is appended and utc is turned back into local time.
			instance.AddMessage((logMsg["msg"] as string) + (!logMsg.ContainsKey("ST") ? string.Empty : "\n" + logMsg["ST"]), logMsg["lvl"] as string, (UnixAgeBegin + new TimeSpan(0, 0, (int)logMsg["utc"])).ToLocalTime());

			WWWForm loggingForm = new WWWForm();
			foreach (var key in logMsg.Keys)
			{
				loggingForm.AddField(key, logMsg[key].ToString());
			}

			if (!Application.isEditor)
			{
				logWWW = new WWW(LOGGLY_URL + LOGGLY_TOKEN + "/tag/" + LOGGLY_TAG + Game.AppVersion + "/", loggingForm);
			}
		}

		inProgress = false;
		yield break;
	}

	static string LOGGLY_TOKEN = "YOUR_LOGGLY_TOKEN";
	static string LOGGLY_URL = "http://logs-01.loggly.com/inputs/";
	static string LOGGLY_TAG = "v";


	private static Queue<Dictionary<string, object>> logQueue = new Queue<Dictionary<string, object>>();
	private static DateTime UnixAgeBegin = new DateTime(1970, 1, 1);
	private static WWW logWWW = null;

	private static int[] spamCounter = new int[10];
	private static int spamLimitSum = 50;
	private static int spamLimitReduce = 10;
	private static int spamLimitSumMin = 20;
	private static int spamLimitQueue = 500;
	private static HashSet<string> spamFilter = new HashSet<string>();
	private static int spamFilterNumber = 5;
	private static List<string> lastLogs = new List<string>() { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
	private static List<int> lastLogCount = new List<int>() { 0, 0, 0, 0, 0 };
	private static bool inProgress = false;

	static Queue<string> consoleMessages = new Queue<string>();
	static Queue<string> consoleLevels = new Queue<string>();

	private CanvasGroup group;

    public void NewGame()
    {
        Singleton<Preloader>.instance.NewGame();
        Close();
    }

    public void OpenSaves()
	{
		Singleton<SaveInterface>.instance.Open();
		Close();
	}

	public void Invite()
	{
		Storage.DoRequest(new SRSInvite(), null);
        Close();
    }

	public void OpenAsks()
	{
		Singleton<BuyEnergyInterface>.instance.Open();
		Close();
	}

	public void OpenBank()
	{
		Singleton<BankWindow>.instance.Open();
		Close();
	}

	override public void DestroySingleton()
	{
		Debug("Singletons destroyed");
	}

	bool reloadGameOnClose = false;
	public void ClearCache()
	{
		Storage.ClearAppFiles();
		reloadGameOnClose = true;
	}

	public void X5()
	{
		if (Time.timeScale != 1f)
		{
            Time.timeScale = 1;
		}
		else Time.timeScale = 5;
		
	}

	public void NextPanel()
	{
		// Math.Max avoids a modulo by zero; with no panels the index stays 0 and SetPanel changes
		// nothing.
		SetPanel((currentPanel + 1) % Math.Max(panels.Length, 1));
	}

	public void IncreaseLogLevel()
	{
		ChangeLevel( 1);
	}

	public void DecreaseLogLevel()
	{
		ChangeLevel(-1);
	}

	private void ChangeLevel(int delta)
	{
		int newLevel = (int)level + delta;
		level = (LogLevel)Mathf.Clamp(newLevel, (int)LogLevel.Trace, (int)LogLevel.Nothing);
	}

	/// <summary>
	/// Cleared by Log before writing to Unity and set by OnLog, so Log can tell whether the
	/// callback fired.
	/// </summary>
	private static bool log_catch;

}
