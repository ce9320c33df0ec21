// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public partial class fsData
	{
		internal JToken token;

		internal fsData(JToken token)
		{
			this.token = token;
		}

		public Dictionary<string, fsData> AsDictionary
		{
			// A new dictionary per read, so editing it leaves this data unchanged, unlike
			// FullSerializer's.
			get { return ((JObject)token).Properties().ToDictionary(p => p.Name, p => new fsData(p.Value)); }
		}
	}
}
