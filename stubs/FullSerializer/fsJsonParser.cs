// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public static partial class fsJsonParser
	{
		public static fsData Parse(string input) { throw new NotImplementedException(); }
	}
}
