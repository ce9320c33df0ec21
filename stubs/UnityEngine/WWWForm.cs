// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class WWWForm
	{
		private readonly List<string> fields = new List<string>();
		public WWWForm() { }
		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value)); }
		internal byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}
}
