/*
 * Centralizes how asset bundles and their source assets are named. Per-location bundle names are
 * the lowercased location plus a type extension. The "Path" helpers wrap a name in the "auto/"
 * prefix and the ".asset" suffix, so ScenesBundlePath("Forest") gives "auto/forest.scenes.asset",
 * which IsAutobundleName then recognizes. The hidden-asset helpers build editor paths under
 * Assets/Hidden/UnpackedResources.
 */
using FullSerializer;
using System.IO;
using UnityEngine;
using Utils;

namespace Constants
{
	public static class Bundles
	{
		public const string ScenesExtension = ".scenes";
		public const string CustomAssetsExtension = ".customassets";
		public const string MeshesExtension = ".meshes";
		public const string TexturesExtension = ".textures";

		public const string AssetExtension = ".asset";

		public const string LocalManifestAssetBundleName = "bundles";
	    /// <summary>
	    /// Gives "bundles.asset": the same manifest name as the local one plus the asset extension.
	    /// </summary>
	    public const string RemoteManifestAssetBundleName = LocalManifestAssetBundleName + AssetExtension;
		public const string BundlesFormatVersion = "1.5.5";

		public const string PersistentAssetsLogFilePath = "Assets/Devel/BuildedContent/Scenes/persistentAssets.log";
		public const string PersistentCustomAssetsLogFilePath = "Assets/Devel/BuildedContent/Scenes/persistentCustomAssets.log";

		public const string BundlesInfoFileNameWithoutExt = "CustomAssetsBundles";
		public const string BundlesInfoFileNameWithExt = BundlesInfoFileNameWithoutExt + ".json";
		public const string BundlesInfoFilePath = "Assets/Hidden/" + BundlesInfoFileNameWithExt;
        
		public const string CustomBundlesInLocationsFilePath = "Assets/Hidden/CustomBundlesInLocations.json";

		public const string ModelBundleName = "model";
		public const string AudioBundleName = "audio";
		public const string AnimationsBundleName = "animations";
		public const string IconsBundleName = "icons";
		public const string BundlesInfoBundleName = "model-bundles";
		public const string GamePrefsBundleName = "gameprefs";
		public const string GamePrefsObjectName = "GamePreferences";
		public const string GlobalParametersBundleName = "globalparameters";
        /// <summary>
        /// Gives "auto/globalparameters.asset". Constants resolve regardless of declaration order,
        /// so Auto being declared further down is fine.
        /// </summary>
        public const string GlobalParametersBundlePath = Auto + GlobalParametersBundleName + AssetExtension;
		public const string GlobalParametersAssetName = "GlobalParameterCollection";
		public const string ModelBundlePath = Auto + ModelBundleName + AssetExtension;
		public const string AudioBundlePath = Auto + AudioBundleName + AssetExtension;
		public const string AnimationsBundlePath = Auto + AnimationsBundleName + AssetExtension;
		public const string IconsBundlePath = Auto + IconsBundleName + AssetExtension;
		public const string BundlesInfoBundlePath = Auto + BundlesInfoBundleName + AssetExtension;
		public const string GamePrefsBundlePath = Auto + GamePrefsBundleName + AssetExtension;

		/// <summary>
		/// The first entry is the bare manifest name without the "auto/" prefix. The others are
		/// full autobundle paths.
		/// </summary>
		public static readonly string[] CommonBundlesInStreamingAssets = { 
			LocalManifestAssetBundleName, 
			ModelBundlePath,
			AnimationsBundlePath, 
			BundlesInfoBundlePath,
			GamePrefsBundlePath,
			GlobalParametersBundlePath
		};
			
		public const string BuildedContentPath = "Assets/Devel/BuildedContent";
		public const string BuildedScenesPath = BuildedContentPath + "/Scenes";
		public const string UIAnimationsPath = "UIAnimations/";

		public const string HiddenPath = "Assets/Hidden";
		public const string HiddenResourcesPath = HiddenPath + "/" + "UnpackedResources";
		public const string HiddenResourcesDatabasePath = HiddenResourcesPath + "/" + "Database";
		public const string HiddenResourcesIconsPath = HiddenResourcesPath + "/" + "Icons";
		public const string StreamingAssetsPath = "Assets/streamingAssets";

		public const string Auto = "auto/";

		/// <summary>
		/// Must stay above ModelExtraPaths. Static field initializers run in textual order, and if
		/// this one ran later the locale entries there would be built without the prefix.
		/// </summary>
		private static string LocalePrefix = "locale_";
		public const string MapUidServerid = "map_uid_serverid";
		public const string ServerConsts = "server_consts";
		public const string ExpLevels = "exp_levels";
		public const string LocationsOrder = "locations_order";

		/// <summary>
		/// Reads Model.LANGS[1] before LANGS[0]. With fewer than two languages this initializer
		/// throws, and the class fails to load.
		/// </summary>
		public static readonly string[] ModelExtraPaths = { 
			LocalePrefix + Model.LANGS[1], 
			LocalePrefix + Model.LANGS[0],
			MapUidServerid,
			ServerConsts,
			ExpLevels,
			LocationsOrder
		};

        public static string ExpLevelsAssetPath
		{
			// Uses Path.Combine, so the separator is the platform's. Elsewhere, paths are joined
			// by the Combine extension from Utils.
			get { return Path.Combine( HiddenResourcesPath, ExpLevels ) + AssetExtension; }
		}

        public static string ServerConstsAssetPath
        {
            get { return Path.Combine(HiddenResourcesPath, ServerConsts) + AssetExtension; }
        }

        public static string MapUidServeridAssetPath
        {
            get { return Path.Combine(HiddenResourcesPath, MapUidServerid) + AssetExtension; }
        }
        
        public static string LocationsOrderAssetPath
		{
			get { return Path.Combine( HiddenResourcesPath, LocationsOrder ) + AssetExtension; }
		}	

	    public static string UIAnimationsPathFor(string name)
		{
			return new [] { UIAnimationsPath, name }.Combine();
		}

		public static string DatabasePathFor(string asset)
		{
			// ResourcesDatabasePath is the constant "Database", declared at the end of the class.
			return  new[] { ResourcesDatabasePath, asset }.Combine();
		}

		/// <summary>
		/// Lowercased without regard to the device's culture, as bundle names are built; e.g.
		/// "Forest" gives "forest.scenes". A null name throws.
		/// </summary>
		public static string ScenesBundleNameForLocation(string location)
		{
			return location.ToLowerInvariant() + ScenesExtension;
		}

		public static string LocaleAssetPath(GameLocale locale)
		{
			// Uses the same locale prefix as the ModelExtraPaths entries, followed by the locale's
			// lang.
			return Path.Combine( HiddenResourcesPath, LocalePrefix + locale.lang ) + AssetExtension;
		}

		public static string TexturesBundleName(string locationName)
		{
			// Lowercases culture-invariantly, as with scene bundles, so "Forest" gives
			// "forest.textures".
			return locationName.ToLowerInvariant() + TexturesExtension;
		}

		public static string MeshesBundleName(string locationName)
		{
			return locationName.ToLowerInvariant() + MeshesExtension;
		}

		public static string AssetDatabasePathForHiddenAsset(string uid)
		{
			// Gives the path of a hidden database asset named by uid, with the ".asset" suffix
			// added after joining.
			return new [] { HiddenResourcesDatabasePath, uid } .Combine() + AssetExtension;
		}

		public static string AutobundleFromName(string name)
		{
			return Auto + name + AssetExtension;
		}

		public static bool IsAutobundleName(string assetBundleName)
		{
			// The comparison is ordinal and case-sensitive, so "Auto/x" is not recognized. Only
			// the lowercase prefix these helpers produce matches.
			return assetBundleName.StartsWith(Auto, System.StringComparison.Ordinal);
		}

	    public static string CustomAssetsBundlePath(string OriginalName)
		{
			// CustomAssetsBundlePath("Forest") gives "auto/forest.customassets.asset".
			return Auto + CustomAssetsBundleName(OriginalName) + AssetExtension ;
		}

		public static string ScenesBundlePath(string locationOriginalName)
		{
			return Auto + ScenesBundleNameForLocation(locationOriginalName) + AssetExtension;
		}

		public static string MeshesBundlePath(string locationOriginalName)
		{
			return Auto + MeshesBundleName(locationOriginalName) + AssetExtension;
		}

		public static string TexturesBundlePath(string locationOriginalName)
		{
			return Auto + TexturesBundleName(locationOriginalName) + AssetExtension;
		}

		public static string CustomAssetsBundleName(string locationName)
		{
			return locationName.ToLowerInvariant() + CustomAssetsExtension;
		}

		public const string ResourcesDatabasePath = "Database";
	}
}
