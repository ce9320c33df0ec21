/*
 * Makes random ids from new GUIDs and hashes strings to 32-character lowercase MD5 hex.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Kontagent
{
	/// <summary>
	/// Сборник работы с id пользователя и helper-функциями
	/// </summary>
	internal class UIDUtil
	{
		public static string GenerateSenderId() 
		{
			var guid = Guid.NewGuid();
			var bytes = guid.ToByteArray();
			// The first eight GUID bytes are read as a long and made non-negative by Math.Abs.
			var i = BitConverter.ToInt64(bytes, 0);
			return Math.Abs(i).ToString();
		}

		public static string GenerateTrackingId() 
		{
			var guid = System.Guid.NewGuid().ToString();
			var md = GetMD5(guid);
			// Keeps the first 16 of the 32 hex chars.
			return md.Substring(0, 16);
		}

		public static string GenerateShortTrackingId() 
		{
			var trackingId = GenerateTrackingId();
			// Eight chars from a new GUID, not taken from any earlier id.
			return trackingId.Substring(0, 8);
		}

		public static string GetMD5(string s)
		{
			MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
			byte[] bs = System.Text.Encoding.Default.GetBytes(s);
			bs = x.ComputeHash(bs);
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bs)
			{
				sb.Append(b.ToString("x2").ToLower());
			}
			return sb.ToString();
		}
	}
}
