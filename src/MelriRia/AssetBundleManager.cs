using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Keeps the asset bundles the stages need. A bundle of version 0 lives in Resources and is
	/// never downloaded; a higher version is downloaded from the bundle host with its version, and
	/// each download reports progress and completion per bundle, then per stage.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		/// <summary>
		/// Whether a bundle download succeeded.
		/// </summary>
		public enum DownloadCompletionResult
		{
			DownloadSucceeded,
			DownloadFailed,
		}

		/// <summary>
		/// What a finished download reports: the stage and bundle, whether it was local, and its result.
		/// </summary>
		public class DownloadCompletionInfo
		{
			public string stageName;
			public string bundleName;
			public bool localDownload;
			public DownloadCompletionResult result;
		}

		/// <summary>
		/// A loaded asset bundle.
		/// </summary>
		public class LoadedAssetBundle
		{
			public AssetBundle bundle;
		}

		public event Action<string, DownloadCompletionInfo> onDownloadCompleted;
		public event Action<string, float> onDownloadProgressChange;

		public Dictionary<string, LoadedAssetBundle> loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

		private const string bundleHost = "https://cdn.example/bundles/";

		private Dictionary<string, AssetBundleDownloadProcess> downloads = new Dictionary<string, AssetBundleDownloadProcess>();
		private Player player;

		private static AssetBundleManager _instance;
		private static bool destroyed;

		public static AssetBundleManager instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject managerObject = new GameObject("AssetBundleManager");
					DontDestroyOnLoad(managerObject);
					_instance = managerObject.AddComponent<AssetBundleManager>();
					destroyed = false;
				}
				return _instance;
			}
		}

		/// <summary>
		/// True once the manager has been destroyed (on quit) and not made again, so listeners
		/// skip detaching.
		/// </summary>
		public static bool wasDestroyed
		{
			get { return destroyed; }
		}

		void Start()
		{
			foreach (AssetBundleConfiguration config in GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS)
			{
				if (config.preload && needToDownloadAssetBundle(config.name))
				{
					DownloadAssetBundle(config.name, null);
				}
			}
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
				destroyed = true;
			}
		}

		public void SetPlayer(Player player)
		{
			this.player = player;
		}

		public bool isAssetBundleLoaded(string bundleName)
		{
			return loadedAssetBundles.ContainsKey(bundleName);
		}

		/// <summary>
		/// Bundles without a configuration, or of version 0, come from Resources.
		/// </summary>
		public bool needToDownloadAssetBundle(string bundleName)
		{
			AssetBundleConfiguration config = GameConfig.data.getStageConfiguration(bundleName);
			return config != null && config.getVersion() > 0 && !isAssetBundleLoaded(bundleName);
		}

		public bool needToDownloadStage(StageRequirements requirements)
		{
			return getBundlesToDownload(requirements).Count > 0;
		}

		public bool isStagesAssetBundleLoaded(StageRequirements requirements)
		{
			return !needToDownloadStage(requirements);
		}

		/// <summary>
		/// Downloads what the stage still needs; onCompletion and onDownloadCompleted get the
		/// stage's result once every bundle has answered (at once when nothing is missing).
		/// </summary>
		public void DownloadAssetBundlesForStage(StageRequirements requirements, Action<string, DownloadCompletionInfo> onCompletion = null)
		{
			string stageName = requirements != null ? requirements.stageName : null;
			List<string> missing = getBundlesToDownload(requirements);
			if (missing.Count == 0)
			{
				completeStage(stageName, null, DownloadCompletionResult.DownloadSucceeded, onCompletion);
				return;
			}

			int remaining = missing.Count;
			string failedBundle = null;
			foreach (string bundleName in missing)
			{
				DownloadAssetBundle(bundleName, stageName).OnDownloadComplete += (string name, DownloadCompletionInfo info) =>
				{
					if (info.result == DownloadCompletionResult.DownloadFailed)
					{
						failedBundle = name;
					}
					remaining--;
					if (remaining == 0)
					{
						completeStage(stageName, failedBundle ?? name, failedBundle == null ? DownloadCompletionResult.DownloadSucceeded : DownloadCompletionResult.DownloadFailed, onCompletion);
					}
				};
			}
		}

		public void DownloadRequiredStreamingBundles(StageRequirements requirements)
		{
			if (requirements == null)
			{
				return;
			}
			foreach (string bundleName in requirements.requiredStreamingAssetBundles)
			{
				if (needToDownloadAssetBundle(bundleName))
				{
					DownloadAssetBundle(bundleName, requirements.stageName);
				}
			}
		}

		/// <summary>
		/// Drops the bundles of the stage being left, except those the next stage needs as well.
		/// </summary>
		public void unloadOldStageAndKeepNewStage(StageRequirements oldStage, StageRequirements newStage)
		{
			if (oldStage == null)
			{
				return;
			}
			foreach (string bundleName in oldStage.getRequiredAssetBundles())
			{
				bool keep = newStage != null && newStage.getRequiredAssetBundles().Contains(bundleName);
				if (!keep && loadedAssetBundles.ContainsKey(bundleName))
				{
					loadedAssetBundles.Remove(bundleName);
				}
			}
		}

		private List<string> getBundlesToDownload(StageRequirements requirements)
		{
			List<string> missing = new List<string>();
			if (requirements != null)
			{
				foreach (string bundleName in requirements.getRequiredAssetBundles())
				{
					if (needToDownloadAssetBundle(bundleName))
					{
						missing.Add(bundleName);
					}
				}
			}
			return missing;
		}

		/// <summary>
		/// One download per bundle; a stage asking for a bundle already on its way joins it.
		/// </summary>
		private AssetBundleDownloadProcess DownloadAssetBundle(string bundleName, string holderStage)
		{
			AssetBundleDownloadProcess process;
			if (!downloads.TryGetValue(bundleName, out process))
			{
				process = new AssetBundleDownloadProcess(bundleName);
				process.reportProgress += (name, progress) =>
				{
					if (onDownloadProgressChange != null)
					{
						onDownloadProgressChange(name, progress);
					}
				};
				downloads.Add(bundleName, process);
				StartCoroutine(download(process));
			}
			if (holderStage != null)
			{
				process.AddHolderKey(holderStage);
			}
			return process;
		}

		/// <summary>
		/// Reports the download's progress each frame until it is answered; a bundle that arrives is
		/// kept in loadedAssetBundles.
		/// </summary>
		private IEnumerator download(AssetBundleDownloadProcess process)
		{
			int version = GameConfig.data.getStageConfiguration(process.assetBundleName).getVersion();
			WWW www = WWW.LoadFromCacheOrDownload(bundleHost + process.assetBundleName, version);
			while (!www.isDone)
			{
				process.setProgress(www.progress);
				yield return null;
			}
			downloads.Remove(process.assetBundleName);
			if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
			{
				LoadedAssetBundle loaded = new LoadedAssetBundle();
				loaded.bundle = www.assetBundle;
				loadedAssetBundles[process.assetBundleName] = loaded;
				process.setProgress(1f);
				process.reportSuccess(false);
				yield break;
			}
			LogManager.sharedManager.LogWarnning("Download of asset bundle " + process.assetBundleName + " failed: " + www.error);
			AnalyticsManager.sharedManager().reportEvent("ASSET_BUNDLE_DOWNLOAD_FAILED", Reporter.makeStandardReportWithParameters(player, new Dictionary<string, string> { { "bundle", process.assetBundleName } }));
			process.reportFailure(false);
		}

		private void completeStage(string stageName, string bundleName, DownloadCompletionResult result, Action<string, DownloadCompletionInfo> onCompletion)
		{
			DownloadCompletionInfo info = new DownloadCompletionInfo();
			info.stageName = stageName;
			info.bundleName = bundleName;
			info.localDownload = false;
			info.result = result;
			if (onCompletion != null)
			{
				onCompletion(stageName, info);
			}
			if (onDownloadCompleted != null)
			{
				onDownloadCompleted(stageName, info);
			}
		}
	}
}
