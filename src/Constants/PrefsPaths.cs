/*
 * Stores the logging level in PlayerPrefs as an int, and reads back LogLevel.Release when the key
 * is unset.
 */
using UnityEngine;

namespace Constants
{
	internal class PrefsPaths 
	{
		const string LoggingLevelKeyPath = "LoggingLevel";

		public static LogLevel LoggingLevel
		{
			get { return (LogLevel)PlayerPrefs.GetInt( LoggingLevelKeyPath, (int)LogLevel.Release); }
			set { PlayerPrefs.SetInt( LoggingLevelKeyPath, (int)value ); }
		}
	}
}
