// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using Newtonsoft.Json;

namespace FullSerializer
{
	public static partial class fsJsonPrinter
	{
		public static string PrettyJson(fsData data)
		{
			return data.token.ToString(Formatting.Indented);
		}
	}
}
