// Stand-in for the Unity engine: {"$type":"AssetBundleManifest","bundles":{"<bundle>":{"hash":"..","dependencies":[..]}}}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public partial class AssetBundleManifest : Object
	{
		private readonly JObject bundles;

		internal AssetBundleManifest(JObject bundles) { this.bundles = bundles ?? new JObject(); }

		private string[] Direct(string assetBundleName)
		{
			JToken b = bundles[assetBundleName];
			return b == null || b["dependencies"] == null ? new string[0] : b["dependencies"].Select(d => (string)d).ToArray();
		}

		public string[] GetAllAssetBundles() { return bundles.Properties().Select(p => p.Name).ToArray(); }
		public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }

		public string[] GetAllDependencies(string assetBundleName)
		{
			var all = new List<string>();
			var todo = new Queue<string>(Direct(assetBundleName));
			while (todo.Count > 0)
			{
				string d = todo.Dequeue();
				if (all.Contains(d) || d == assetBundleName)
					continue;
				all.Add(d);
				foreach (string dd in Direct(d))
					todo.Enqueue(dd);
			}
			return all.ToArray();
		}

		// A listed bundle's hash text, made into 128 bits; an unlisted bundle has the invalid (zero) hash.
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			JToken b = bundles[assetBundleName];
			if (b == null)
				return new Hash128(0, 0, 0, 0);
			// Unity returns the hash stored at build time; here it is an MD5 of the listed text,
			// or of the name when none is listed.
			byte[] h = MD5.HashData(Encoding.UTF8.GetBytes((string)b["hash"] ?? assetBundleName));
			return new Hash128(BitConverter.ToUInt32(h, 0), BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 8), BitConverter.ToUInt32(h, 12));
		}
	}
}
