/*
 * Maps a relative resource path onto two fixed asset folders, and resolves an extensionless path
 * to the first matching file on disk that is not a .meta file. Load and LoadAll always throw
 * NotImplementedException, and the untyped overloads forward to them.
 */
using UnityEngine;
using System;
using System.Linq;
using System.IO;

public class UnpackedResources
{
	static string[] UnpackedResourcesPathes = new string[] {
		"Assets/UnpackedResources/",
		"Assets/Hidden/UnpackedResources/",
	};
	
	public static string[] PathesFor(string postfix)
	{
		// TrimStart removes any leading run of '.' and '/' characters. Example: "./a/b" becomes
		// "a/b", giving "Assets/UnpackedResources/a/b" and the Hidden variant.
		var relativeTo = postfix.TrimStart("./".ToCharArray());
		return UnpackedResourcesPathes.Select(r => r + relativeTo).ToArray();
	}
	
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		throw new NotImplementedException("Load assets from bundles outside editor, dude!");
	}
	public static UnityEngine.Object Load(string path)
	{
		return Load<UnityEngine.Object>(path);
	}
	
	public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
	{
		throw new NotImplementedException("Load assets from bundles outside editor, dude!");
	}
	public static UnityEngine.Object[] LoadAll(string path)
	{
		return LoadAll<UnityEngine.Object>(path);
	}
	
	static string FullPath(string path)
	{
		string dir = Path.GetDirectoryName(path), filter = Path.GetFileName(path);
		// Matches files named as the last segment plus any extension and skips Unity .meta files;
		// if none match, the input path is returned unchanged.
		foreach (var f in Directory.GetFiles(dir, filter + ".*"))
		{
			if (f.EndsWith(".meta")) continue;
			return f;
		}
		return path;
	}
}
