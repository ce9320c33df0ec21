// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public partial struct fsResult
	{
		public fsResult AssertSuccess() { throw new NotImplementedException(); }
		public fsResult AssertSuccessWithoutWarnings() { throw new NotImplementedException(); }
	}
}
