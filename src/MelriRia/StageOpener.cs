/*
 * Bridges AssetBundleManager download events to callbacks supplied by the caller. The constructor
 * stores the callbacks and subscribes to the manager singleton's completion and progress events.
 * startOpenStageRequest either opens an already loaded stage at once, or starts the bundle
 * download. The completion handler then reports the result and decides, by bundle type and the
 * shouldOpenStage predicate, whether to open the stage. Unsubscribe detaches both sides.
 */
using System;


namespace MelriRia
{
	/// <summary>
	/// an easy interface to expose progress events to users.
	/// this encapsulates some complex logic with AssetBundleManager so that listeners don't have to implment
	/// the tricky logic of checking if bundles are already cached, and who holds the responsibility for releaseing asset bundles.
	/// </summary>
	public class StageOpener  {


		


		private System.Action<string,bool,string> OnStageDownloadCompleted;
		private System.Action<string> OnStageDownloadStarted;
		private System.Action<string, float> OnStageDownloadProgressChange;
		private System.Action<string> OnOpenStage;
		/// <summary>
		/// Called on every successful download, before the bundle type is checked, so it must be
		/// non-null.
		/// </summary>
		private Func<AssetBundleManager.DownloadCompletionInfo,bool> shouldOpenStage;
		public StageOpener(System.Action<string,bool,string> OnStageDownloadCompleted,System.Action<string> OnStageDownloadStarted,
		                   System.Action<string, float> OnStageDownloadProgressChange, System.Action<string> OnOpenStage, Func<AssetBundleManager.DownloadCompletionInfo, bool> shouldOpenStage){
			
			// Adding to a null delegate field simply assigns it, so each field ends up holding
			// exactly the constructor argument.
			this.OnOpenStage += OnOpenStage; 
			this.OnStageDownloadProgressChange += OnStageDownloadProgressChange;
			this.OnStageDownloadStarted += OnStageDownloadStarted;
			this.OnStageDownloadCompleted += OnStageDownloadCompleted;
			this.shouldOpenStage = shouldOpenStage;

			// The manager singleton keeps a reference to this instance through these handlers
			// until Unsubscribe runs.
			AssetBundleManager.instance.onDownloadCompleted+=onDownloadCompleted;
			AssetBundleManager.instance.onDownloadProgressChange+= onDownloadProgressChange;

		}
		public void startOpenStageRequest(string stageName,Player player){
			StageRequirements stageRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x=> x.stageName.Equals(stageName));
			if(stageRequirements == null){
				LogManager.sharedManager.LogError("Could not find stage requirements for:"+stageName);
			}
			// A stage whose bundles are already loaded opens immediately, with no download
			// callbacks.
			if(AssetBundleManager.instance.isStagesAssetBundleLoaded(stageRequirements)){
				if(OnOpenStage != null){

					OnOpenStage(stageName);
				}
				
			} else { 
				// The started callback fires only when a download is needed, but the download
				// request is issued either way. Completion therefore still arrives through
				// onDownloadCompleted.
				if(AssetBundleManager.instance.needToDownloadStage(stageRequirements)){
					if(OnStageDownloadStarted!=null){
						OnStageDownloadStarted(stageName);
						
					}
				}
				AssetBundleManager.instance.DownloadAssetBundlesForStage(stageRequirements);
			}
		}
		public void openStage(string stageName){
			if(GameConfig.data.HAS_STAGE_LOADER){
				// With a stage loader, the load goes through FIRST_STAGE as the loader stage;
				// otherwise the current stage is replaced directly.
				LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, stageName, StageOpenTriggerType.OpenedFromAnotherStage);
			} else {
				AppEnvironment.instance.ReplaceStage(stageName,StageOpenTriggerType.OpenedFromAnotherStage);
			}
		}
		public static bool isStageLocked(StageRequirements requirements, Player player){
			// A stage counts as unlocked only when its preference key (the unlock prefix plus the
			// stage name) exists and holds exactly "yes". A missing key or any other value means
			// locked.
			string unlockValue = "yes";
			string PLAYERPREFERENCES_UNLOCKED_STRING = MelriRia.Lobby.STAGE_UNLOCKED_STRING;
			if(PlayerPreferencesWriter.HasKey(PLAYERPREFERENCES_UNLOCKED_STRING + requirements.stageName,null)){
				string value = PlayerPreferencesWriter.GetString( PLAYERPREFERENCES_UNLOCKED_STRING + requirements.stageName,null);
				if(value.Equals(unlockValue)){
					return false;
				}
			}

			return true;
		}
		private void onDownloadCompleted(string stageName, AssetBundleManager.DownloadCompletionInfo downloadInfo){
			bool downloadSucceeded = downloadInfo.result == AssetBundleManager.DownloadCompletionResult.DownloadSucceeded;
			string message = string.Empty;
			// On failure, the completed callback receives false and a user-facing message, an
			// analytics event is sent, and no stage is opened.
			if(!downloadSucceeded){
				message = "Download failed. Please check your internet connection and try again later.";
				if(OnStageDownloadCompleted != null){
					OnStageDownloadCompleted(stageName,downloadSucceeded,message);
				}
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("DOWNLOAD_FAILED");
				return;
			} else {
				message = string.Empty;
				if(OnStageDownloadCompleted != null){
					OnStageDownloadCompleted(stageName,downloadSucceeded,message);
				}
				AssetBundleConfiguration assetBundleConfiguration = GameConfig.data.getStageConfiguration(stageName);
				// Machine bundles open only when the predicate agrees. A Lobby bundle with
				// loadFromScene replaces the current stage with its scene, whatever the predicate
				// says. Any other Lobby bundle opens only when the predicate agrees.
				if(shouldOpenStage(downloadInfo) && assetBundleConfiguration.assetBundleType == AssetBundleType.Machine){
					if(OnOpenStage != null){
						OnOpenStage(stageName);
					}
				} else if(assetBundleConfiguration.assetBundleType == AssetBundleType.Lobby && assetBundleConfiguration.loadFromScene){
					
					AppEnvironment.instance.ReplaceCurrentStageWithStageScene(stageName, true);
					
				} else if(assetBundleConfiguration.assetBundleType == AssetBundleType.Lobby && shouldOpenStage(downloadInfo)){
					if(OnOpenStage != null){
						OnOpenStage(stageName);
					}
				}
			}
		}
		private void onDownloadProgressChange(string stageName, float progress){
			if(OnStageDownloadProgressChange != null){
				OnStageDownloadProgressChange(stageName,progress);
			}
		}
		public void Unsubscribe(){
			// Subtracting each delegate from itself leaves the field null, so no callback fires
			// afterwards.
			OnOpenStage -= OnOpenStage; 
			OnStageDownloadProgressChange -= OnStageDownloadProgressChange;
			OnStageDownloadStarted -= OnStageDownloadStarted;
			OnStageDownloadCompleted -= OnStageDownloadCompleted;
			// Detaching from the manager is skipped once AssetBundleManager.wasDestroyed is true.
			if(!AssetBundleManager.wasDestroyed){
				AssetBundleManager.instance.onDownloadCompleted-=onDownloadCompleted;
				AssetBundleManager.instance.onDownloadProgressChange -= onDownloadProgressChange;
			}
		}
		~StageOpener(){
		}
	}
}
