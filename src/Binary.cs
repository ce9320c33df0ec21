/*
 * Serializes primitive values into byte arrays at a caller-advanced offset and reads them back,
 * and stores whole byte arrays or strings as files under Application.persistentDataPath. Each
 * Read/Write method takes the array and a ref index that it moves past the bytes it touched, so
 * consecutive calls lay fields end to end and must be read back in the same order. The MSWrite
 * variants encode into the shared static buffer tmp and then append the used prefix to a
 * MemoryStream. Multi-byte numbers go through BitConverter and so use the machine's byte order.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;

public class Binary {

	/// <summary>
	/// Scratch buffer reused by every MSWrite call; each call encodes from offset 0, so its
	/// contents are only meaningful until the next such call.
	/// </summary>
	private static byte[] tmp = new byte[0x30D40];

	/// <summary>
	/// Reads the 2-byte length written by WriteString, moves i past the text, then decodes the
	/// UTF-8 bytes that lie just behind the new i.
	/// </summary>
	public static string ReadString (byte[] dat, ref int i) {
		var size = ReadInt16 (dat, ref i);
		i += size;
		return new UTF8Encoding ().GetString (dat, i - size, size);
	}
	public static void WriteString (byte[] dat, ref int i, string value) {
		var conv = new UTF8Encoding ().GetBytes (value);
		// The limit applies to encoded UTF-8 bytes, not characters, and keeps the length inside
		// the positive range of the signed 16-bit prefix. For example "abc" is written as a length
		// of 3 followed by its 3 bytes, 5 bytes in all.
		if (conv.Length > 0x3FFF)
			throw new Exception ("WriteString not allow strings with length more 16383");
		WriteInt16 (dat, ref i, conv.Length);
		for (var ii = 0; ii < conv.Length; ii ++)
			dat[i++] = conv[ii];
	}
	public static void MSWriteString (MemoryStream mem, string value) {
		var i = 0;
		WriteString (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}
	public static int ReadUInt8 (byte[] dat, ref int i) {
		return dat[i++];
	}
	public static void WriteUInt8 (byte[] dat, ref int i, int value) {
		dat[i ++] = (byte)value;
	}
	public static void MSWriteUInt8 (MemoryStream mem, int value) {
		mem.WriteByte ((byte)value);
	}
	public static int ReadInt16 (byte[] dat, ref int i) {
		i += 2;
		return BitConverter.ToInt16 (dat, i - 2);
	}
	/// <summary>
	/// Values outside the short range are truncated by the cast, so 40000 reads back from ReadInt16
	/// as -25536.
	/// </summary>
	public static void WriteInt16 (byte[] dat, ref int i, int value) {
		var conv = BitConverter.GetBytes ((short)value);
		dat[i++] = conv[0];
		dat[i++] = conv[1];
	}
	public static void MSWriteInt16 (MemoryStream mem, int value) {
		var i = 0;
		WriteInt16 (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}
	public static int ReadUInt16 (byte[] dat, ref int i) {
		i += 2;
		return BitConverter.ToUInt16 (dat, i - 2);
	}
	public static void WriteUInt16 (byte[] dat, ref int i, uint value) {
		var conv = BitConverter.GetBytes ((ushort)value);
		dat [i++] = conv [0];
		dat [i++] = conv [1];
	}
	public static void MSWriteUInt16 (MemoryStream mem, uint value) {
		var i = 0;
		WriteUInt16 (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}
	public static int ReadInt32 (byte[] dat, ref int i) {
		i += 4;
		return BitConverter.ToInt32 (dat, i - 4);
	}
	public static void WriteInt32 (byte[] dat, ref int i, int value) {
		var conv = BitConverter.GetBytes (value);
		for (var ii = 0; ii < 4; ii ++)
			dat[i++] = conv[ii];
	}
	public static void MSWriteInt32 (MemoryStream mem, int value) {
		var i = 0;
		WriteInt32 (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}
	public static uint ReadUInt32 (byte[] dat, ref int i) {
		i += 4;
		return BitConverter.ToUInt32 (dat, i - 4);
	}
	public static void WriteUInt32 (byte[] dat, ref int i, uint value) {
		var conv = BitConverter.GetBytes (value);
		for (var ii = 0; ii < 4; ii ++)
			dat[i++] = conv[ii];
	}
	public static void MSWriteUInt32 (MemoryStream mem, uint value) {
		var i = 0;
		WriteUInt32 (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}
	/// <summary>
	/// Only the byte 'y' counts as true; any other byte, including zero, reads as false.
	/// </summary>
	public static bool ReadBool (byte[] dat, ref int i) {
		return dat[i++] == 'y';
	}
	public static void WriteBool (byte[] dat, ref int i, bool value) {
		dat[i++] = (byte)(value ? 'y' : 'n');
	}
	public static void MSWriteBool (MemoryStream mem, bool value) {
		mem.WriteByte ((byte)(value ? 'y' : 'n'));
	}
	/// <summary>
	/// Floats are stored widened to an 8-byte double, so each one occupies 8 bytes, not 4, and
	/// readers must advance by 8.
	/// </summary>
	public static float ReadFloat (byte[] dat, ref int i) {
		i += 8;
		return (float)BitConverter.ToDouble (dat, i - 8);
	}
	public static void WriteFloat (byte[] dat, ref int i, float value) {
		var conv = BitConverter.GetBytes ((double)value);
		for (var ii = 0; ii < 8; ii ++)
			dat[i++] = conv[ii];
	}
	public static void MSWriteFloat (MemoryStream mem, float value) {
		var i = 0;
		WriteFloat (tmp, ref i, value);
		mem.Write (tmp, 0, i);
	}


	public static bool FileWrite (string fileName, string str) {

		// An empty string leaves an empty file, which reads back as an empty string.
		if (str.Length == 0)
			return FileWrite (fileName, new byte[0]);


		var ms = new MemoryStream ();
		MSWriteString (ms, str);
		return FileWrite (fileName, ms);
	}

	/// <summary>
	/// GetBuffer returns the stream's whole internal buffer, which can be longer than the written
	/// data, so only ms.Length bytes are copied.
	/// </summary>
	public static bool FileWrite (string fileName, MemoryStream ms) {
		var dat = new byte[ms.Length];
		Buffer.BlockCopy (ms.GetBuffer (), 0, dat, 0, dat.Length);
		return FileWrite (fileName, dat);
	}

	/// <summary>
	/// The name is joined to persistentDataPath after stripping leading slashes. With a header the
	/// file holds a 4-byte header length, the header bytes, then dat. Any I/O exception is
	/// swallowed and reported as false.
	/// </summary>
	public static bool FileWrite (string fileName, byte[] dat, byte[] header = null) {
		try {
			fileName = Application.persistentDataPath + "/" + fileName.TrimStart (new char [] { '/', '\\' });
			// File.OpenWrite does not truncate an existing file, so the old file is deleted first
			// to avoid leaving stale bytes after shorter data.
			if (File.Exists (fileName))
				File.Delete (fileName);
			using (var f = File.OpenWrite (fileName)) {
				if (header != null) {
					var b = new byte[4];
					var ii = 0;
					Binary.WriteInt32 (b, ref ii, header.Length);
					f.Write (b, 0, b.Length);
					f.Write (header, 0, header.Length);
				}
				if (dat != null)
					f.Write (dat, 0, dat.Length);
			}
		} catch (Exception) {
			return false;
		}
		return true;
	}
	
	public static string FileRead (string fileName) {
		var dat = FileRead (fileName, null);
		// A missing, unreadable or empty file yields an empty string rather than an exception.
		if (dat == null || dat.Length == 0)
			return string.Empty;
		int i = 0;
		return ReadString (dat, ref i);
	}

	/// <summary>
	/// Returns defaultData when the file cannot be opened or when a single Read call returns fewer
	/// bytes than the file length; otherwise the full contents.
	/// </summary>
	public static byte[] FileRead (string fileName, byte[] defaultData) {
		FileStream f;
		try {
			f = File.OpenRead(Application.persistentDataPath + "/" + fileName.TrimStart(new char [] { '/', '\\' }));
		} catch (Exception) {
			return defaultData;
		}
		using (f) {
			var dat = new byte[f.Length];
			if (f.Read (dat, 0, dat.Length) != dat.Length)
				dat = defaultData;
			return dat;
		}
	}
	/// <summary>
	/// A null name is treated as empty; only an existing file is deleted, so a missing file is not
	/// an error.
	/// </summary>
	public static void FileDelete (string fileName) {
		var path = Application.persistentDataPath + "/" + (fileName ?? string.Empty).TrimStart (new char [] { '/', '\\' });
		if (File.Exists (path))
			File.Delete (path);
	}


}
