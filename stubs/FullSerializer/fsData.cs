// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public partial class fsData
	{
		public Dictionary<string, fsData> AsDictionary { get; }
	}
}
