/*
 * Defines the load operations that AssetBundleManager polls every frame: its Update calls Update
 * on each registered operation and drops it once Update returns false. Each operation is also an
 * IEnumerator, so a coroutine can yield it and resume every frame until IsDone is true. Operations
 * ask GetLoadedAssetBundle for their bundle and keep asking while it or a dependency is missing.
 * Once it is ready they start a Unity async load or mark themselves loaded. A download error
 * recorded for the bundle makes IsDone true early, so waiting coroutines do not hang.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

namespace AssetBundles
{
	public partial class AssetBundleManager : Singleton<AssetBundleManager>
	{
		public abstract class AssetBundleLoadOperation : IEnumerator
		{
			public object Current
			{
				get { return null; }
			}
			/// <summary>
			/// Current is always null, so a yielding coroutine waits one frame per step and
			/// continues only after IsDone turns true.
			/// </summary>
			public bool MoveNext()
			{
				return !IsDone();
			}
			
			public void Reset()
			{
			}
			
			public abstract bool Update();
			
			public abstract bool IsDone();
		}

		class AssetBundleLoadAsyncOperation : AssetBundleLoadOperation {
			protected AsyncOperation operation = null;
			public AssetBundleLoadAsyncOperation() {

			}
			/// <summary>
			/// Returning false makes the manager drop the operation on its first poll; subclasses
			/// override this to start the operation.
			/// </summary>
			public override bool Update()
			{
				return false;
			}
			
			public override bool IsDone()
			{
				// An operation that was never started counts as done.
				return operation == null || operation.isDone;
			}
		}
		
		public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation {
			public abstract T GetAsset<T>() where T : UnityEngine.Object;
		}

		
		public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
		{
			UnityEngine.Object simulatedObject;
			
			public AssetBundleLoadAssetOperationSimulation (UnityEngine.Object simulatedObject)
			{
				this.simulatedObject = simulatedObject;
			}
			
			/// <summary>
			/// Yields null when the simulated object is not a T.
			/// </summary>
			public override T GetAsset<T> ()
			{
				return simulatedObject as T;
			}
			
			public override bool Update()
			{
				return false;
			}
			
			public override bool IsDone()
			{
				return true;
			}
		}
		
		class AssetBundleLoadLevelOperation : AssetBundleLoadAsyncOperation
		{
			protected string assetBundleName;
			protected string levelName;
			protected bool isAdditive;
			protected string downloadingError;
			
			public AssetBundleLoadLevelOperation (string assetbundleName, string levelName, bool isAdditive)
			{
				this.assetBundleName = assetbundleName;
				this.levelName = levelName;
				this.isAdditive = isAdditive;
			}
			
			public override bool Update()
			{
				// Once the level load has started there is nothing left to poll; the Unity
				// operation finishes on its own and IsDone watches it.
				if (operation != null)
					return false;
				
				// GetLoadedAssetBundle refreshes downloadingError on every poll, so IsDone sees
				// errors from the bundle or its dependencies.
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle (assetBundleName, out downloadingError);
				if (bundle != null)
				{
					if (isAdditive)
						operation = Application.LoadLevelAdditiveAsync (levelName);
					else
						operation = Application.LoadLevelAsync (levelName);
					return false;
				}
				else
				{
					// A null bundle means the bundle or a dependency is not ready yet, so the
					// manager should poll again next frame.
					return true;
				}
			}
			
			public override bool IsDone()
			{
				// Return if meeting downloading error.
				// m_DownloadingError might come from the dependency downloading.
				if (operation == null && downloadingError != null) {
					Logging.Warn (downloadingError);
					return true;
				}

				// True only after the load was started and Unity reports it finished.
				return operation != null && operation.isDone;
			}
		}


		public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation {
			
			protected string assetBundleName;
			protected string assetName;
			protected string downloadingError;
			protected System.Type assetType;
			protected AssetBundleRequest request = null;
			
			public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
			{
				this.assetBundleName = bundleName;
				this.assetName = assetName;
				this.assetType = type;
			}
			
			public override T GetAsset<T> ()
			{
				// Returns null while the request is pending, and also when the loaded asset is not
				// a T.
				if (request != null && request.isDone)
					return request.asset as T;
				return null;
			}
			
			// Returns true if more Update calls are required.
			public override bool Update()
			{
				if (request != null)
					return false;
				
				// If a dependency failed, the bundle is still returned with the error set, so the
				// asset load still starts.
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle (assetBundleName, out downloadingError);
				if (bundle != null)
				{
					// The request is created once; later polls return false at the check above.
					request = bundle.assetBundle.LoadAssetAsync (assetName, assetType);
					return false;
				}
				else
				{
					return true;
				}
			}
			
			public override bool IsDone()
			{
				// Return if meeting downloading error.
				// m_DownloadingError might come from the dependency downloading.
				if (request == null && downloadingError != null) {
					Logging.Warn (downloadingError);
					return true;
				}
				
				return request != null && request.isDone;
			}
		}

		/// <summary>
		/// Unlike its base, this operation keeps returning true until the manifest request
		/// finishes, so it can pass the result to onFinish exactly once.
		/// </summary>
		class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull {

			private Action<AssetBundleManifest> onFinish;

			public AssetBundleLoadManifestOperation(string bundleName, string assetName, System.Type type, Action<AssetBundleManifest> onFinish) : base(bundleName, assetName, type)
			{
				if (onFinish != null)
					this.onFinish = onFinish;
				else
					Logging.Error("AssetBundleLoadManifestOperation trying to init onFinish with null value!");
			}

			// Returns true if more Update calls are required.
			public override bool Update()
			{
				// The base call starts the request when the bundle is ready; its return value is
				// replaced by the check below.
				base.Update ();
				if (request != null && request.isDone)
				{
					if (!string.IsNullOrEmpty(downloadingError))
						Logging.Error("Can't load AssetBundleManifest from '" + assetBundleName + "' because " + downloadingError);

					// onFinish receives null if the asset is missing or is not an
					// AssetBundleManifest.
					if (onFinish != null)
						onFinish(GetAsset<AssetBundleManifest>());
					else
						Logging.Error("AssetBundleLoadManifestOperation lost onFinish while loading!");
					return false;
				}
				return true;
			}
		}

		public class AssetBundleLoadBundleOperation : AssetBundleLoadOperation 
		{
			protected string assetBundleName;
			protected string downloadingError;
			protected bool bundleLoaded = false;
			
			public AssetBundleLoadBundleOperation (string bundleName)
			{
				this.assetBundleName = bundleName;
			}
			
			public override bool Update()
			{
				// Return if meeting downloading error.
				// m_DownloadingError might come from the dependency downloading.
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle (assetBundleName, out downloadingError);
				if (bundle != null)
				{
					// Set only when the bundle and every recorded dependency are loaded, since
					// GetLoadedAssetBundle returns null before that.
					bundleLoaded = true;
					Logging.Trace("Done loading assetbundle " + assetBundleName + "\n" + string.Join("\n", bundle.assetBundle.GetAllAssetNames()));
					return false;
				}
				else
				{
					return true;
				}
			}
			
			public override bool IsDone()
			{
				// Return if meeting downloading error.
				// m_DownloadingError might come from the dependency downloading.
				if (downloadingError != null)
				{
					Logging.Warn(downloadingError);
					return true;
				}
				
				return bundleLoaded;
			}
			
			/// <summary>
			/// Reflects the error seen on the most recent Update poll.
			/// </summary>
			internal bool HasError () {
				return !(downloadingError == null);
			}
		}

	}
}
