/*
 * Public entry point: the constructor creates a GameObject that holds the daemon and initialises
 * it. StartSession runs the daemon and queues apa once per API key. Each Track method builds a
 * message and hands it to the daemon. After Destroy, every session and track call only logs an
 * error.
 */
using UnityEngine;


namespace Kontagent
{
	/// <summary>
	/// Tracker должен быть только один (при инициализации указывается api key)
	/// Стоит загружать его как можно раньше
	/// </summary>
	public class KontagentTracker
	{
		private string _userId;
		private string _shortUniqueTrackingTag;
		private string _uniqueTrackingTag;

		private KontagentDaemon _deamon;

		public KontagentTracker(string apiKey, string userId = null)
		{
			ApiKey = apiKey;
			UserId = userId;
			UseTestServer = false;
			SholdSendApa = true;         
			// ApiKey must be set first, because both this name and the daemon's save path are
			// derived from it.
			_deamon = new GameObject("Kontagent_" + ApiKey).AddComponent<KontagentDaemon>();
			_deamon.Init(this);
		}

		public string ApiKey { get; private set; }

		public string UserId 
		{
			get 
			{
				// Generated on first read when none was given; this tracker keeps it only for its
				// own lifetime.
				if (string.IsNullOrEmpty(_userId))
				{
                    _userId = UIDUtil.GenerateSenderId();
				}
				return _userId;
			}
			private set { _userId = value; }
		}

		/// <summary>
		/// Флаг "использовать тестовый сервер" 
		/// </summary>
		public bool UseTestServer { get; set; }

		/// <summary>
		/// Флаг "отправлять сообщения APA только при первом запуске приложения"
		/// </summary>
		public bool SholdSendApa { get; set; }

		internal string ShortUniqueTrackingTag
		{ 
			get
			{ 
				if (string.IsNullOrEmpty(_shortUniqueTrackingTag))
				{
                    // Made from a separate GUID, so it is not a prefix of UniqueTrackingTag.
                    _shortUniqueTrackingTag = UIDUtil.GenerateShortTrackingId();
				}
				return _shortUniqueTrackingTag;
			}
		} 

		internal string UniqueTrackingTag 
		{ 
			get
			{
				if (string.IsNullOrEmpty(_uniqueTrackingTag)) 
				{
                    _uniqueTrackingTag = UIDUtil.GenerateTrackingId();
				}
				return _uniqueTrackingTag;
			}
		}


		public void StartSession()
		{
			if (_deamon == null)
			{
				Debug.LogError("This Kontagent Tracker was Destoyed! apiKey = " + ApiKey);
				return;
			}
			// Run comes first, so the saved queue is loaded and the pgr timer is started.
			_deamon.Run();
			if (SholdSendApa)
			{
				var key = Config.GetApaSendedKey(ApiKey);
				if (!PlayerPrefs.HasKey(key))
				{
					// The flag is set before queuing, so later starts skip apa for this key even
					// if this message is never delivered.
					PlayerPrefs.SetString(key, "true");
					// Fresh ids, not the tag properties above.
					var apa = new KontagentAppAddedVO() { uniqueTrackingTag = UIDUtil.GenerateTrackingId(), shortUniqueTrackingTag = UIDUtil.GenerateShortTrackingId() };
					TrackAppAdded(apa);
				}
			}
		}

		public void StopSession()
		{
			if (_deamon == null)
			{
				Debug.LogError("This Kontagent Tracker was Destoyed! apiKey = " + ApiKey);
				return;
			}
			_deamon.Stop();
		}

		public void Destroy()
		{
			if (_deamon != null)
			{
				_deamon.Destroy();
				_deamon = null;
			}
		}

		public void TrackAppAdded(KontagentAppAddedVO appAddedVO) 
		{
			// Msg fills the params now, so later changes to the VO are not sent.
			ToQueue(new Apa(appAddedVO).Msg);
		}

		public void TrackDeviceInfo(KontagentDeviceInfoVO deviceInfoVO) 
		{
			ToQueue(new Mcpu(deviceInfoVO).Msg);
		}

		public void TrackCustomEvent(KontagentCustomEventVO eventVo) 
		{
			ToQueue(new Evt(eventVo).Msg);
		}

		public void TrackRevenue(KontagentRevenueVO revenueVO) 
		{
			ToQueue(new Mtu(revenueVO).Msg);
		}

		public void TrackThirdParty(KontagentThirdPartyVO thirdPartyVO) 
		{
			ToQueue(new Ucc(thirdPartyVO).Msg);
		}

		private void ToQueue(MessageVO msg)
		{
			if (_deamon == null)
			{
				Debug.LogError("This Kontagent Tracker was Destoyed! apiKey = " + ApiKey);
				return;
			}
			_deamon.AddMessageToQueue(msg);
		}
	}
}
