// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public static partial class fsJsonParser
	{
		public static fsData Parse(string input)
		{
			using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None })
			{
				return new fsData(JToken.ReadFrom(reader));
			}
		}
	}
}
