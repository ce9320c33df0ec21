using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// A Loaded asset bundle contains the Asset Bundle object and a count of how many references there are to the asset bundle.
	/// </summary>
	public class LoadedAssetBundle
	{
		/// <summary>
		/// A new wrapper starts at one reference, which stands for the caller that loaded the
		/// bundle.
		/// </summary>
		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			this.assetBundle = assetBundle;
			referencesCount = 1;
		}

		public AssetBundle assetBundle
		{
			get;
			private set;
		}

		public int referencesCount
		{
			get;
			private set;
		}

		internal void AddReference()
		{
			++referencesCount;
		}

		internal void RemoveReference()
		{
			--referencesCount;
		}

		/// <summary>
		/// The bundle counts as in use while at least one reference remains.
		/// </summary>
		internal bool HasReferences()
		{
			return referencesCount > 0;
		}
	}
}
