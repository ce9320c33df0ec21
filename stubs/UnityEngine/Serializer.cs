// Stand-in for the Unity engine: its serialization rules (which fields an object keeps, and their deep copy).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

		// The serialized fields of a type, base class fields first: public ones and [SerializeField] ones
		// (the engine's own types keep all their fields, as its native code does), not [NonSerialized],
		// readonly or static, of a type Unity serializes.
		internal static FieldInfo[] Fields(Type type)
		{
			return cache.GetOrAdd(type, t =>
			{
				var list = new List<FieldInfo>();
				for (; t != null && t != typeof(object); t = t.BaseType)
				{
					var own = new List<FieldInfo>();
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !IsSerializable(f.FieldType))
							continue;
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || (t.Namespace ?? "").StartsWith("UnityEngine"))
							own.Add(f);
					}
					list.InsertRange(0, own);
				}
				return list.ToArray();
			});
		}

		// The name a field is stored under: an auto-property's backing field goes by the property's name.
		internal static string Name(FieldInfo f)
		{
			var n = f.Name;
			return n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return Marked(t) || (t.Namespace ?? "").StartsWith("UnityEngine");
			return Marked(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(object);
		}

		static bool Marked(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}

		// A deep copy of a serialized value; engine objects found in map are replaced by their copies.
		// Like Unity's, it goes no deeper than 7 nested class instances.
		internal static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			var o = v as Object;
			if ((object)o != null)
				return map.TryGetValue(o, out var c) ? c : o;
			var a = v as Array;
			if (a != null)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(Copy(a.GetValue(i), map, depth), i);
				return r;
			}
			var l = v as IList;
			if (l != null)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l)
					r.Add(Copy(e, map, depth));
				return r;
			}
			if (depth == 7)
				return null;
			var n = New(v.GetType());
			CopyFields(v, n, map, depth + 1);
			return n;
		}

		// A new instance made the way the engine makes one: with its constructor when it has one.
		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
