/*
 * Provides application settings as a lazily created singleton. On first access it deserializes a
 * Resources TextAsset named "config" with FullSerializer, then deserializes the "config" object of
 * settings.json onto the same instance so user settings take precedence. The static accessors all
 * go through instance, so they trigger that load. If the asset is missing, instance logs an error
 * and returns null, and those accessors then throw. ResetInstance drops the cached object so the
 * next access reads both files again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using FullSerializer;
using Facebook.Unity;
using System;

public sealed class Config
{
	
	/// <summary>
	/// Each fsProperty maps a JSON key to the private field below it.
	/// </summary>
	[fsProperty("server_ip")]
	private string _serverIP;
	[fsProperty("server_base")]
	private string _serverBase;
	[fsProperty("server_ip_test")]
	private string _serverIP_test;
	[fsProperty("server_base_v2")]
	private string _serverBase_v2;
	[fsProperty("dev_gui_enabled")]
	private bool _devGuiEnabled;
	[fsProperty("us_test_mode")]
	private bool _usTestMode;
	[fsProperty("EMR_key")]
	private string _keyEMR;
	[fsProperty("EMR_key_android")]
	private string _keyEMRAndroid;
	[fsProperty("EMR_key_test")]
	private string _keyEMR_test;
	[fsProperty("af_key")]
	private string _afKey;
	
	[fsProperty("ios_app_id")]
	private string _iosAppID;
	[fsProperty("address_cdn")]
	private string _addressCDN;
	[fsProperty("address_cdn_test")]
	private string _addressCDN_test;
	
	[fsProperty("nan_debug_mode")]
	private bool _nanDebugMode;
	[fsProperty("nan_app_id")]
	private string _nanAppId;
	
	private static Config _instance;
	
	public static IEnumerable<string> ConfigFiles
	{
		get
		{
			// The project path of the Resources asset that instance loads by the name "config".
			yield return "Assets/Devel/Resources/config.json";
		}
	}
	
	public static Config instance
	{
		get
		{
			if (_instance != null)
			{
				return _instance;
			}
			
			var asset = Resources.Load<TextAsset>("config");
			Debug.LogWarning("Found config: " + asset);
			if (asset != null)
			{
				// _instance is assigned before the overlay runs because
				// OverwriteConfigByUserSettings deserializes into _instance by ref.
				_instance = JsonModel.Loads<Config>(asset.text);
				OverwriteConfigByUserSettings();
				Debug.Log("ServerIP = " + _instance.ServerIP);
				return _instance;
			}
			
			Debug.LogError("Can't find config file");
			return null;
		}
	}
	
	private static void OverwriteConfigByUserSettings()
	{
		var settingsJson = Binary.FileRead("settings.json");
		// A missing or empty settings file skips the overlay entirely.
		if (!string.IsNullOrEmpty(settingsJson))
		{
			try
			{
				var fsData = fsJsonParser.Parse(settingsJson);
				// A missing "config" key or a failed deserialize throws inside the try and is only
				// logged. instance still returns the object it loaded.
				var config = fsData.AsDictionary["config"];
				var serializer = new fsSerializer();
				var result = serializer.TryDeserialize(config, ref _instance);
				result.AssertSuccess();
			}
			catch (Exception e)
			{
				Debug.LogError("can't parse settings-file\n" + e.Message + "\n" + e.StackTrace);
			}
		}
	}
	
	public static void ResetInstance()
	{
		_instance = null;
	}
	
	public string ServerIP
	{
		get { return _serverIP; }
	}
	
	public string ServerBase
	{
		get { return _serverBase; }
	}
	
	public static bool DevGuiEnabled
	{
		get { return instance._devGuiEnabled; }
	}
	
	public static bool isUpsightTestMode
	{
		get
		{
			return instance._usTestMode;
		}
	}
	
	public string ServerPath
	{
		// Joined as-is with no separator, so any slash must already be in the stored values.
		get { return ServerIP + ServerBase; }
	}
	
	public string CDNPath
	{
		get { return _addressCDN + ServerBase; }
	}
	
	public static string KeyEMR
	{
		get 
		{
			// Always returns the Android key, whatever the platform.
			return instance._keyEMRAndroid;
		}	
	}
	
	public string BundlePrefixPath
	{
		get { return ServerPath + "/data/assets/"; }
	}
	
	public string InjectedBundlePrefixPath
	{
		get
		{
			// In the editor this is an "injected" folder beside Assets, with a trailing slash.
			// Elsewhere it is persistentDataPath, with no trailing slash.
			if (Application.isEditor)
			{
				return Application.dataPath + "/../injected/";
			}
			return Application.persistentDataPath;
		}
	}
	
	public static string AppsFlyerKey
	{
		get 
		{
			return instance._afKey;
		}	
	}

	public static string IOSAppID
	{
		get 
		{
			return instance._iosAppID;
		}
	}
	
	public static bool NanDebugMode
	{
		get
		{
			return instance._nanDebugMode;
		}
	}
	
	public static string NanAppID
	{
		get
		{
			return instance._nanAppId;
		}
	}
	
	public static string NanFBAppID
	{
		get
		{
			// Read from the Facebook SDK, not from the config file.
			return Facebook.Unity.FB.AppId;
		}
	}
}
