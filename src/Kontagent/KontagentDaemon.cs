using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System;

using core.command;

namespace Kontagent
{
	/// <summary>
	/// Контроллер отправки Kontagent запросов
	/// </summary>
	internal class KontagentDaemon : MonoBehaviour 
	{
		private KontagentTracker tracker;
		private string _savePath;
		private KontagentServiceCommand serviceCmd;
		private System.Threading.Timer pgrTimer;
		private MessageVO currPgrMessage;
		private List<MessageVO> Messages = new List<MessageVO>();
		private float _waitConnectionTime;
		private bool _messagesWasLoaded;

		private string ApiKey
		{
			get { return tracker.ApiKey; }
		}

		private string UserId
		{
			get { return tracker.UserId; }
		}

		private bool UseTestServer
		{
			get { return tracker.UseTestServer; }
		}

		internal void Init(KontagentTracker tracker)
		{
			this.tracker = tracker;
			// The daemon stays inactive until Run. Unity does not call Update on an inactive
			// object, so nothing is sent before the saved queue has been loaded.
			gameObject.SetActive(false);
			DontDestroyOnLoad(gameObject);
			_messagesWasLoaded = false;
			_savePath = Path.Combine(Application.persistentDataPath, Config.GetSaveFilePath(ApiKey));
		}

		internal void Run()
		{
			LoadMessages();
			// A second Run without Stop replaces the timer, so the old one is disposed first.
			if (pgrTimer != null)
			{
				pgrTimer.Dispose();
			}
			// The first tick is immediate, then one every 30000 ms on a thread-pool thread. It
			// only replaces currPgrMessage, and Update queues that message on the main thread.
			pgrTimer = new System.Threading.Timer(CreatePgrMessage, null, 0, Config.PAGE_REQUEST_TIMEOUT);
			_waitConnectionTime = 0;
			gameObject.SetActive(true);   
		}

		internal void CreatePgrMessage(object state)
		{         
			currPgrMessage = new Pgr().Msg;           
		}

		internal void Stop()
		{
			gameObject.SetActive(false);

			if (serviceCmd != null)
			{
				serviceCmd.Terminate();
			}

			if (pgrTimer != null)
			{
				pgrTimer.Dispose();
				pgrTimer = null;
			}
            
			SaveMessages();
		}

		internal void Destroy()
		{
			Stop();
			Messages.Clear();
			currPgrMessage = null;
			tracker = null;
			Destroy(gameObject);
		}

		/// <summary>
		/// Each message is queued once per server URL, so every server gets its own entry. Clone is
		/// shallow, so all copies share one Params dictionary.
		/// </summary>
		internal void AddMessageToQueue(MessageVO msg)
		{
			msg.AddUserInfo(UserId);
			var urls = UseTestServer ? Config.TEST_URLS : Config.API_URLS;
			foreach (string apiUrl in urls)
			{
				MessageVO messageGeo = msg.Clone();
				messageGeo.Url = Config.BASE;
				messageGeo.Url += apiUrl;
				messageGeo.Url += ApiKey + "/";
				// The queue holds at most 1000 entries, and the oldest is dropped first. With two
				// servers, each tracked message takes two slots.
				if (Messages.Count >= Config.MAX_MESSAGE_QUEUE_SIZE)
				{
					Messages.RemoveAt(0);
				}
				Messages.Add(messageGeo);
			}
		}

		public void Update()
		{   
			// After NO_CONNECTION, Update does nothing until WAIT_CONNECTION_TIME (5 s) of frame
			// time has passed.
			_waitConnectionTime -= Time.deltaTime;
			if (_waitConnectionTime > 0)
			{
				return;
			}
			_waitConnectionTime = 0;
             
			// Taken and cleared in one step, so a message the timer writes meanwhile is not lost.
			var pgrMessage = System.Threading.Interlocked.Exchange(ref currPgrMessage, null);
			if (!ReferenceEquals(pgrMessage, null))
			{
				AddMessageToQueue(pgrMessage);
			}
       
			// Only one request is in flight at a time, and the head of the queue goes first.
			if (Messages.Count > 0 && ReferenceEquals(serviceCmd, null))
			{
				serviceCmd = new KontagentServiceCommand(Messages.First());
				serviceCmd.AddCompleteHandler(CompleteServiceHandler);
				serviceCmd.Execute();
			}
		}

		private void CompleteServiceHandler(ICommand obj)
		{
			if (!serviceCmd.Success)
			{
                Debug.Log("EMRfail: " + serviceCmd.Msg);
			}
			if (serviceCmd.Success) Messages.Remove(serviceCmd.Msg);
			// Only a lost connection starts the pause. Other failures let the message go out again
			// on the following frame.
			if (!serviceCmd.Success && serviceCmd.ErrorCode == ErrorCodes.NO_CONNECTION)
			{
				_waitConnectionTime = Config.WAIT_CONNECTION_TIME;
			}
			serviceCmd = null;
		}

		private void LoadMessages()
		{
			// Only the first Run reads the file, and its messages go before those queued already.
			// Later the list holds what Stop saved plus what was queued since.
			var firstLoad = !_messagesWasLoaded;
			// This is set before reading, so Stop can save even when no file existed. If Stop runs
			// before Run, saving is skipped, so an empty list never overwrites the file.
			_messagesWasLoaded = true;
			if (firstLoad && File.Exists(_savePath))
			{
				var saveJsonString = File.ReadAllText(_savePath);
				Messages.InsertRange(0, JsonModel.Loads<List<MessageVO>>(saveJsonString));
			}
			var currTimeStamp = GetUnixTimestamp();
			// Entries older than 86400 s (one day) at load time are discarded.
			Messages.RemoveAll(msg => (currTimeStamp - msg.TimeStamp > Config.MAX_MESSAGE_DELTA_TIMESTAMP));
		}

		private void SaveMessages()
		{
			if (!_messagesWasLoaded)
			{
				return;
			}
			var saveJsonString = JsonModel.Dumps(Messages);
			File.WriteAllText(_savePath, saveJsonString);
		}

		public static long GetUnixTimestamp()
		{
			// Whole seconds since 1970-01-01 UTC, with the fraction truncated.
			return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		}
	}
}
