// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FullSerializer
{
	public partial class fsPropertyAttribute : Attribute
	{
		public fsPropertyAttribute(string name) { throw new NotImplementedException(); }
	}
}
