// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public static partial class fsJsonPrinter
	{
		public static string PrettyJson(fsData data) { throw new NotImplementedException(); }
	}
}
