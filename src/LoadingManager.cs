/*
 * Shows and removes a single loading screen and spawns stage loaders. A singleton, created on the
 * first sharedManager call, instantiates a loading-screen prefab through ResourceManager using the
 * tag set by setResourceRequestTag. The isLoading flag turns further start calls into no-ops until
 * stopLoading destroys the screen. When the screen raises its timeout event, the caller's timeout
 * callback runs once and the screen is torn down. LoadStage instantiates a stage-loader prefab and
 * relays that loader's animation-complete event to onLoadingAnimationComplete.
 */
using System;
using UnityEngine;
using MelriRia;

public class LoadingManager 
{
	public static LoadingManager instance;
	private bool isLoading;
	private LoadingScreen loadingScreen;
	private GameObject loadingScreenObject;
	//When preloading assests on DSM it uses a completely different loading screen (which is used for transitions). Set this to be called when it's loading animation is complete.
	public Action onLoadingAnimationComplete;

	private IStageLoader currentStageLoader;
	
	/// <summary>
	/// The tag passed to ResourceManager when either loading-screen prefab is loaded; stage loaders
	/// use the tag given to LoadStage instead.
	/// </summary>
	private string resourceRequestTag = string.Empty;
	/// <summary>
	/// The caller's callback for the current screen's timeout; it is cleared once it has run.
	/// </summary>
	private Action onTimeOutResponse;
	
	public static LoadingManager sharedManager()
	{
		if(instance == null)
		{
			instance = new LoadingManager();
		}
		return instance;
	}
	
	public void setResourceRequestTag(string resourceRequestTag)
	{ 
		this.resourceRequestTag = resourceRequestTag;
	}
	
	/// <summary>
	/// While a screen is already shown this does nothing, so the first caller's timeout, text and
	/// callback stay in force until stopLoading.
	/// </summary>
	public void startLoading(float timeout, string loadingText, Action onTimeOutResponse = null)
	{
		if(!isLoading)
		{	
			GameObject loadingScreenPrefab = ResourceManager.sharedManager.LoadPrefab("LoadingScreen", resourceRequestTag);
			loadingScreenObject = GameObject.Instantiate(loadingScreenPrefab) as GameObject;
			loadingScreen = loadingScreenObject.GetComponent<LoadingScreen>();
			loadingScreen.timeout = timeout;
			loadingScreen.LoadingText = loadingText;
			// The screen's timeout now runs onTimeoutReached; stopLoading unsubscribes before it
			// destroys the object.
			loadingScreen.onTimeout += onTimeoutReached;
			this.onTimeOutResponse = onTimeOutResponse;
			isLoading = true;
		}
	}
	
	public void startCoinStoreLoading(float timeout, string loadingText, Action onTimeOutResponse = null)
	{
		if(!isLoading)
		{	
			GameObject loadingScreenPrefab = ResourceManager.sharedManager.LoadPrefab("CoinStoreLoadingScreen", resourceRequestTag);
			// If the coin store prefab can't be loaded, the generic loading screen is shown with
			// the same arguments.
			if(loadingScreenPrefab != null)
			{
				loadingScreenObject = GameObject.Instantiate(loadingScreenPrefab) as GameObject;
				loadingScreen = loadingScreenObject.GetComponent<LoadingScreen>();
				loadingScreen.timeout = timeout;
				loadingScreen.LoadingText = loadingText;
				loadingScreen.onTimeout += onTimeoutReached;
				this.onTimeOutResponse = onTimeOutResponse;
				isLoading = true;
			}
			else
			{
				startLoading(timeout, loadingText, onTimeOutResponse);
			}
		}
	}
	
	public void SetLoadingScreneText( string newString )
	{
		// Ignored when no screen is shown, because loadingScreen then points at a destroyed screen
		// or is still null.
		if(isLoading)
		{
			loadingScreen.LoadingText = newString;
		}
	}
	
	private IStageLoader CreateStageLoader( string ResourceRequestTag ) 
	{
		GameObject loadingPrefab = ResourceManager.sharedManager.LoadPrefab("StageLoader", ResourceRequestTag);
		GameObject StageLoaderObject = GameObject.Instantiate(loadingPrefab) as GameObject;			
		// The loader component is found by the interface type, whatever concrete class the prefab
		// carries.
		IStageLoader s = (IStageLoader) StageLoaderObject.GetComponent(typeof(IStageLoader));
		return s;
	}	
	
	public void LoadStage(string requestTag, string stageName, StageOpenTriggerType triggerType)
	{
		IStageLoader  SL = CreateStageLoader(requestTag);
		SL.onLoadingAnimationComplete += runOnLoadingAnimationComplete;
		SL.LoadStage(stageName, triggerType);
		currentStageLoader = SL;
	}
	
	void runOnLoadingAnimationComplete()
	{
		if(onLoadingAnimationComplete != null)
		{
			onLoadingAnimationComplete();
		}
	}
	
	public void stopLoading()
	{
		if(isLoading)
		{
			loadingScreen.onTimeout -= onTimeoutReached;
			
			GameObject.Destroy(loadingScreenObject);
			isLoading = false;
		}
	}
	
	/// <summary>
	/// The callback is nulled after it runs so it can't fire a second time, then the screen is
	/// removed.
	/// </summary>
	private void onTimeoutReached()
	{
		if(onTimeOutResponse != null)
		{
			onTimeOutResponse();
			onTimeOutResponse = null;
		}
		
		stopLoading();
	}
}
