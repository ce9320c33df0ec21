// Stand-in for FullSerializer, handing JSON to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	public partial class fsSerializer
	{
		// FullSerializer's member rules: public fields and properties, and non-public ones marked
		// [fsProperty] or [SerializeField]; [fsProperty("name")] names the key.
		class MemberResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var members = base.GetSerializableMembers(type);
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					members.AddRange(t.GetFields(flags | BindingFlags.DeclaredOnly).Cast<MemberInfo>().Concat(t.GetProperties(flags | BindingFlags.DeclaredOnly))
						.Where(m => m.IsDefined(typeof(fsPropertyAttribute)) || m.IsDefined(typeof(UnityEngine.SerializeField))));
				}
				return members.Distinct().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				var attribute = member.GetCustomAttribute<fsPropertyAttribute>();
				if (attribute != null && attribute.Name != null)
					property.PropertyName = attribute.Name;
				if (attribute != null || member.IsDefined(typeof(UnityEngine.SerializeField)))
					property.Readable = property.Writable = true;
				return property;
			}
		}

		readonly JsonSerializer _json;

		public fsSerializer()
		{
			_json = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new MemberResolver(), DateParseHandling = DateParseHandling.None });
		}

		/// <summary>
		/// Removes these keys from every nested object and never unwraps $content, unlike
		/// FullSerializer, which unwraps $content and strips only the top object.
		/// </summary>
		public static void StripDeserializationMetadata(ref fsData data)
		{
			var container = data.token as JContainer;
			if (container == null)
				return;
			foreach (var obj in container.DescendantsAndSelf().OfType<JObject>().ToList())
			{
				foreach (var key in new[] { "$ref", "$id", "$type", "$version" })
					obj.Remove(key);
			}
		}

		// An existing instance is filled in place: keys absent from the data keep its values.
		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			try
			{
				if (instance != null && data.token is JObject)
					_json.Populate(data.token.CreateReader(), instance);
				else
					instance = data.token.ToObject<T>(_json);
			}
			catch (JsonException e)
			{
				return fsResult.Fail(e.Message);
			}
			return new fsResult();
		}

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			// Writes no $type key, unlike FullSerializer, which adds $type when the instance is of
			// a subclass of T.
			data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, _json));
			return new fsResult();
		}
	}
}
