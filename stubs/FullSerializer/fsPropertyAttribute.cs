// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public partial class fsPropertyAttribute : Attribute
	{
		public string Name;

		public fsPropertyAttribute(string name)
		{
			Name = name;
		}
	}
}
