/*
 * Tracks one asset bundle download by name and passes its progress and outcome to subscribers.
 * Callers register holder keys, which are stored without duplicates. The downloader calls
 * setProgress, then reportSuccess or reportFailure; each fills a completion info and raises
 * OnDownloadComplete through setCompletionStatus. Events with no subscribers are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AssetBundleDownloadProcess
	{
		/// <summary>
		/// getHolderKeys returns this list itself, so changes a caller makes show up here and skip
		/// the duplicate check in AddHolderKey.
		/// </summary>
		List<string> HolderKeys = new List<string>();

		public AssetBundleDownloadProcess(string bundleName)
		{
			assetBundleName = bundleName;
		}
		
		public string assetBundleName;

		public event Action<string, float> reportProgress;
		public event Action<string, AssetBundleManager.DownloadCompletionInfo> OnDownloadComplete;

		public void AddHolderKey(string HolderKey)
		{
			if(!HolderKeys.Contains(HolderKey))
			{
				HolderKeys.Add(HolderKey);
			}
		}

		public List<string> getHolderKeys()
		{
			return HolderKeys;
		}
		
		public void setProgress(float progress)
		{
			if (reportProgress != null)
				reportProgress(assetBundleName, progress);
		}

		public void reportFailure(bool isLocalDownload)
		{
			var info = new AssetBundleManager.DownloadCompletionInfo();
			info.bundleName = assetBundleName;
			info.localDownload = isLocalDownload;
			info.result = AssetBundleManager.DownloadCompletionResult.DownloadFailed;
			
			setCompletionStatus( info );
		}

		public void reportSuccess(bool isLocalDownload)
		{
			var info = new AssetBundleManager.DownloadCompletionInfo();
			info.bundleName = assetBundleName;
			info.localDownload = isLocalDownload;
			info.result = AssetBundleManager.DownloadCompletionResult.DownloadSucceeded;
			
			setCompletionStatus( info );
		}


		public void setCompletionStatus(AssetBundleManager.DownloadCompletionInfo info)
		{
			if (OnDownloadComplete != null)
				OnDownloadComplete( assetBundleName, info );
		}
	}
}
