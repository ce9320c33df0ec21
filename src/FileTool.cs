/*
 * Static helpers that create the missing parent directory of a target file, then write bytes or
 * text there or copy a file there.
 */
using UnityEngine;
using System.IO;

public class FileTool {
	public static void MakeDirsWriteBytes(string path, byte[] data)
	{
		var dir = Path.GetDirectoryName(path);
		// A bare file name has an empty directory part, so no directory is created and the file
		// goes to the current working directory.
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllBytes(path, data);
	}
	
	public static void MakeDirsWriteText(string path, string data)
	{
		var dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllText(path, data);
	}
	
	public static void MakeDirsAndCopy(string source, string target, bool overwrite = false)
	{
		var dir = Path.GetDirectoryName(target);
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			Directory.CreateDirectory(dir);
		// With overwrite false, File.Copy throws if the target already exists.
		File.Copy(source, target, overwrite);
	}
}
