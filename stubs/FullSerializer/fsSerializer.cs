// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public partial class fsSerializer
	{
		public fsSerializer() { throw new NotImplementedException(); }
		public static void StripDeserializationMetadata(ref fsData data) { throw new NotImplementedException(); }
		public fsResult TryDeserialize<T>(fsData data, ref T instance) { throw new NotImplementedException(); }
		public fsResult TrySerialize<T>(T instance, out fsData data) { throw new NotImplementedException(); }
	}
}
