// Stand-in for MiniJSON, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MiniJSON
{
	public static partial class Json
	{
		public static object Deserialize(string json) { throw new NotImplementedException(); }
	}
}
