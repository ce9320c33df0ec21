/*
 * Asset holding a language code with a key array and a value array.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

public class GameLocale : ScriptableObject
{
	public string lang;
	public string[] keys;
	public string[] values;
}
