/*
 * Base for interstitial ad networks, tracking a status object per placement. Subclasses call
 * ShowInterstitial first, which records the placement and clears its flags. Their SDK callbacks
 * later set the displayed or load-failed flag and call the public actions. The query methods
 * return false for placements never shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	public class AdNetwork : MonoBehaviour
	{
		protected class InterstitialDisplayStatus
		{
			public bool interstitialDisplayed = false;
			public bool interstitialLoadFailed = false;
			public bool isBeingProcessed
			{
				get
				{
					// True between ShowInterstitial and the first display or failure callback for
					// that placement.
					return !interstitialDisplayed && !interstitialLoadFailed;
				}
			}
		}

		public Action<AdManager.AdNetworkId, string> onInterstitialShow;
		public Action<AdManager.AdNetworkId, string> onInterstitialClosed;
		public Action<AdManager.AdNetworkId, string> onInterstitialLoadFailed;

		/// <summary>
		/// Keyed by placement. An entry exists only after ShowInterstitial has been called with
		/// that placement.
		/// </summary>
		protected Dictionary<string, InterstitialDisplayStatus> interstitialsStatusDictionary = new Dictionary<string, InterstitialDisplayStatus>();
		
		protected AdManager.AdNetworkId adNetworkId;
		public AdManager.AdNetworkId AdNetworkId
		{
			get
			{
				return this.adNetworkId;
			}
		}
		
		protected IPlayer player;

		protected string resourceRequestTag;
		
		public bool IsInterstitialDisplayed(string placement)
		{
			if(interstitialsStatusDictionary.ContainsKey(placement))
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null)
				{
					return status.interstitialDisplayed;
				}
			}
			return false;
		}
		
		public bool IsInterstitialLoadFailed(string placement)
		{
			if(interstitialsStatusDictionary.ContainsKey(placement))
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null)
				{
					return status.interstitialLoadFailed;
				}
			}
			return false;
		}
		
		public bool IsInterstitialBeingProcessed(string placement)
		{
			if(interstitialsStatusDictionary.ContainsKey(placement))
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null)
				{
					return status.isBeingProcessed;
				}
			}
			return false;
		}
		public virtual void SetPlayer(IPlayer player)
		{
			this.player = player;
		}

		public void SetResourceRequestTag(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

		/// <summary>
		/// Some networks' callbacks don't name the placement and read this instead, so it only
		/// tracks the latest request.
		/// </summary>
		protected string lastInterstitialPlacement;

		public virtual void ShowInterstitial (string placement)
		{
			this.lastInterstitialPlacement = placement;
			if(!interstitialsStatusDictionary.ContainsKey(placement))
			{

				interstitialsStatusDictionary.Add(placement, new InterstitialDisplayStatus()
				{
					interstitialDisplayed = false,
					interstitialLoadFailed = false
				});
			}

			// Reuses an existing entry, so a second request for the same placement resets the
			// flags of the first.
			InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
			if(status != null)
			{
				status.interstitialDisplayed = false;
				status.interstitialLoadFailed = false;
			}


		}
	}
}
