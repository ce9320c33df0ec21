// Stand-in for the Unity engine: builds assets (prefabs, scriptable objects, text) from the JSON files of data/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class AssetReader
	{
		private static Dictionary<string, Type> types;
		private static readonly Type[] artTypes = { typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Mesh) };

		// One asset read: the bundle it comes from (null for Resources) and the prefab whose "#path" references it holds.
		private class Context
		{
			public AssetBundle bundle;
			public GameObject root;
			public readonly List<Action> fills = new List<Action>();
		}

		// A "$type" name: the full C# name, or the bare class name (namespaces included in the search).
		internal static Type FindType(string name)
		{
			if (types == null)
			{
				var map = new Dictionary<string, Type>();
				foreach (Type t in typeof(AssetReader).Assembly.GetTypes())
				{
					map[t.FullName.Replace('+', '.')] = t;
					if (!map.ContainsKey(t.Name) || t.Namespace == "UnityEngine")
						map[t.Name] = t;
				}
				types = map;
			}
			Type found;
			types.TryGetValue(name, out found);
			return found;
		}

		// The type an entry holds: "GameObject", a "$type" class, or a plain JSON text.
		internal static Type TypeOf(JToken token)
		{
			JObject o = token as JObject;
			if (o == null || o["$type"] == null)
				return typeof(TextAsset);
			return FindType((string)o["$type"]);
		}

		internal static bool IsArt(Type t)
		{
			return artTypes.Any(a => a.IsAssignableFrom(t));
		}

		// Missing art: a blank object with the asked name.
		internal static Object Placeholder(Type t, string name)
		{
			Object o = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true);
			o.name = Short(name);
			return o;
		}

		private static string Short(string name)
		{
			return name.Substring(name.LastIndexOf('/') + 1);
		}

		// Builds the asset `name` of a bundle or a Resources file; `built` receives it before its fields are read (so a cycle finds it).
		internal static Object Build(JToken token, string name, AssetBundle bundle, Action<Object> built)
		{
			Type type = TypeOf(token);
			var ctx = new Context { bundle = bundle };
			Object asset;
			if (type == typeof(TextAsset))
				asset = new TextAsset(token.Type == JTokenType.String ? (string)token : token is JObject && token["text"] != null ? (string)token["text"] : token.ToString());
			else if (type == typeof(AssetBundleManifest))
				asset = new AssetBundleManifest((JObject)token["bundles"]);
			else if (type == typeof(GameObject))
			{
				built(asset = ctx.root = BuildGameObject((JObject)token, ctx, null, name));
				Finish(ctx);
				return asset;
			}
			else if (type == null)
			{
				Debug.LogError("Asset " + name + ": unknown type " + token["$type"]);
				return null;
			}
			else if (IsArt(type))
			{
				// The blank placeholder keeps the fields the data gives (a clip's length).
				asset = Placeholder(type, name);
				Fill(asset, (JObject)token, ctx);
			}
			else
			{
				asset = (Object)Serializer.New(type);
				asset.name = Short(name);
				built(asset);
				Fill(asset, (JObject)token, ctx);
				Finish(ctx);
				if (asset is ScriptableObject)
					((ScriptableObject)asset).Awaken();
				return asset;
			}
			asset.name = Short(name);
			built(asset);
			return asset;
		}

		// The root objects of a scene entry, built as assets to be instantiated into the scene.
		internal static List<GameObject> BuildScene(JObject scene, AssetBundle bundle)
		{
			var roots = new List<GameObject>();
			foreach (JObject j in scene["roots"])
			{
				var ctx = new Context { bundle = bundle };
				roots.Add(ctx.root = BuildGameObject(j, ctx, null, "GameObject"));
				Finish(ctx);
			}
			return roots;
		}

		private static void Finish(Context ctx)
		{
			foreach (Action fill in ctx.fills)
				fill();
		}

		private static GameObject BuildGameObject(JObject j, Context ctx, Transform parent, string name)
		{
			GameObject go = GameObject.CreateAsset((string)j["name"] ?? Short(name));
			if (parent != null)
				go.transform.SetParent(parent, false);
			if (j["tag"] != null)
				go.tag = (string)j["tag"];
			if (j["layer"] != null)
				go.layer = (int)j["layer"];
			var claimed = new HashSet<Component>();
			foreach (JObject cj in j["components"] ?? new JArray())
			{
				Type t = FindType((string)cj["$type"]);
				if (t == null || !typeof(Component).IsAssignableFrom(t))
				{
					Debug.LogError("Prefab " + go.name + ": unknown component " + cj["$type"]);
					continue;
				}
				// A component added by [RequireComponent] (or the transform) is the one the entry describes.
				Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == t && !claimed.Contains(x)) ?? go.AddComponent(t);
				claimed.Add(c);
				ctx.fills.Add(() => Fill(c, cj, ctx));
			}
			foreach (JObject child in j["children"] ?? new JArray())
				BuildGameObject(child, ctx, go.transform, "GameObject");
			if (j["active"] != null && !(bool)j["active"])
				ctx.fills.Add(() => go.SetActive(false));
			return go;
		}

		// Sets the serialized fields named in the JSON object (or a settable property of the same name).
		private static void Fill(object target, JObject j, Context ctx)
		{
			Type type = target.GetType();
			foreach (JProperty p in j.Properties())
			{
				if (p.Name == "$type")
					continue;
				FieldInfo f = SerializedField(type, p.Name);
				if (f != null)
				{
					f.SetValue(target, Read(p.Value, f.FieldType, ctx));
					continue;
				}
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (prop != null && prop.CanWrite)
					prop.SetValue(target, Read(p.Value, prop.PropertyType, ctx));
				else
					Debug.LogWarning(type.Name + " has no serialized field " + p.Name);
			}
			Defaults(target, 0);
		}

		// As the engine loads: no serialized string, array, list or plain class of the game's types is left null (7 levels deep).
		private static void Defaults(object target, int depth)
		{
			foreach (FieldInfo f in Serializer.Fields(target.GetType()))
			{
				Type t = f.FieldType;
				if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || (f.DeclaringType.Namespace ?? "").StartsWith("UnityEngine") || f.GetValue(target) != null)
					continue;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : depth < 7 ? Serializer.New(t) : null;
				if (v != null && !(v is string || v is IList))
					Defaults(v, depth + 1);
				f.SetValue(target, v);
			}
		}

		private static FieldInfo SerializedField(Type type, string name)
		{
			return Serializer.Fields(type).LastOrDefault(f => Serializer.Name(f) == name);
		}

		// A JSON value as a field of type t: an engine object is a reference text or an inline sub-asset.
		private static object Read(JToken v, Type t, Context ctx)
		{
			if (v.Type == JTokenType.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t) && !(v is JObject))
				return Reference((string)v, t, ctx);
			if (typeof(UnityEventBase).IsAssignableFrom(t) && v is JArray)
			{
				var ev = (UnityEventBase)Activator.CreateInstance(t, true);
				foreach (JObject c in v)
					ev.calls.Add(new PersistentCall { target = Reference((string)c["target"], typeof(Object), ctx), method = (string)c["method"], arg = c["arg"] == null ? null : c["arg"].Type == JTokenType.String ? (string)c["arg"] : c["arg"].ToString() });
				return ev;
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.Count());
				int i = 0;
				foreach (JToken e in v)
					a.SetValue(Read(e, t.GetElementType(), ctx), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (JToken e in v)
					list.Add(Read(e, t.GetGenericArguments()[0], ctx));
				return list;
			}
			if (t.IsEnum)
				return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
			JObject o = v as JObject;
			if (o != null && t != typeof(string))
			{
				Type real = o["$type"] != null ? FindType((string)o["$type"]) : t;
				object inst = Serializer.New(real);
				Fill(inst, o, ctx);
				if (inst is ScriptableObject)
					((ScriptableObject)inst).Awaken();
				return inst;
			}
			MethodInfo implicitOp = t.GetMethods(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive);
			if (implicitOp != null && !t.IsPrimitive)
				return implicitOp.Invoke(null, new[] { v.ToObject(implicitOp.GetParameters()[0].ParameterType) });
			return v.ToObject(t);
		}

		// A persistent call's argument, kept as text.
		internal static object Convert(string text, Type t)
		{
			return Read(new JValue(text), t, new Context());
		}

		// "#child/path[:Type]" inside the prefab; else another asset: "<bundle>/<asset>", a name in the same bundle, or a Resources path.
		private static Object Reference(string s, Type t, Context ctx)
		{
			if (s == null)
				return null;
			if (s.StartsWith("#"))
			{
				string path = s.Substring(1), comp = null;
				int colon = path.LastIndexOf(':');
				if (colon >= 0)
				{
					comp = path.Substring(colon + 1);
					path = path.Substring(0, colon);
				}
				Transform tr = path == "" ? ctx.root.transform : ctx.root.transform.Find(path);
				if (tr == null)
				{
					Debug.LogWarning("Reference " + s + " not found in " + ctx.root.name);
					return null;
				}
				if (comp != null)
					return tr.GetComponent(FindType(comp));
				if (t == typeof(GameObject) || t == typeof(Object))
					return tr.gameObject;
				return tr.GetComponent(t);
			}
			Object found = null;
			if (ctx.bundle != null && ctx.bundle.Contains(s))
				found = ctx.bundle.LoadAsset(s, t);
			if (found == null)
				found = AssetBundle.LoadReference(s, t);
			if (found == null)
				found = Resources.Load(s, t);
			if (found == null && IsArt(t))
				found = Placeholder(t, s);
			if (found == null)
				Debug.LogWarning("Asset reference " + s + " (" + t.Name + ") not found");
			return found;
		}
	}
}
