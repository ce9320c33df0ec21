// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;

namespace FullSerializer
{
	public partial struct fsResult
	{
		string _error;

		internal static fsResult Fail(string error)
		{
			return new fsResult { _error = error };
		}

		public fsResult AssertSuccess()
		{
			if (_error != null)
				throw new Exception(_error);
			return this;
		}

		// This stand-in gives no warnings, only failures.
		public fsResult AssertSuccessWithoutWarnings()
		{
			return AssertSuccess();
		}
	}
}
