// Stand-in for MiniJSON, handing JSON to Newtonsoft.Json.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static partial class Json
	{
		// Answers as MiniJSON does: Dictionary<string, object>, List<object>, long, double, string,
		// bool or null; null for null or malformed input.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					return ToPlain(JToken.ReadFrom(reader));
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
			case JTokenType.Array:
				return token.Select(ToPlain).ToList();
			case JTokenType.Integer:
				return token.Value<long>();
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
