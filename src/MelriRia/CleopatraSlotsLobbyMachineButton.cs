/*
 * Lobby button for one slot machine. A press calls onMachinePress with machineName when the stage
 * is unlocked, shows the lock layer's requirement tooltip when locked, and does nothing while a
 * download runs. updateLockState tints or hides the theme art and toggles the lock layer using the
 * text from init. The download methods drive the stage download layer and the isDownloading flag.
 */
using System;
using MelriRia;
using Facebook.Unity;
using Stores;
using SmartLocalization;
using UnityEngine;

namespace MelriRia
{
	public class CleopatraSlotsLobbyMachineButton : MonoBehaviour
	{
		public tk2dUIItem 	button = null;
		public string		machineName;
		public Action<string>   onMachinePress = null;
		public CleopatraSlotsLobbyStageDownloadLayer stageDownloadLayer;
		public CleopatraSlotsLobbyMachineLockLayer machineLockLayer;
		public GameObject	 stageDownloadLayerGameobject = null;
		public GameObject   highRollerIndic;
		[SerializeField] private tk2dSprite m_themeSprite;

		public GameObject	downloadIndication {get; set;}
		private bool stageLocked = false;		
		private string lockedString = null;
		public StageRequirements RequirementsForStage { get; set; }
		public bool isDownloading { get; private set; }

		private void Awake()
		{			
			isDownloading = false;
			button.OnClick += OnMachinePress;
			// Falls back to the first child tk2dSprite when none is assigned in the inspector.
			m_themeSprite = m_themeSprite ?? GetComponentInChildren<tk2dSprite>();
			setButtonStatus(true);
			// Keeps the sprite's RGB at full alpha, so the lock layer's init captures an opaque
			// color to restore after its tooltip.
			m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1);

			if(machineLockLayer != null)
			{
				machineLockLayer.init(m_themeSprite);
			}
		}
		

		private void OnMachinePress()
		{
			if (!isDownloading)
			{
				if(!stageLocked)
				{
					// Called without a null check, so a listener has to be set before an unlocked
					// press.
					onMachinePress(machineName);
				}
				else
				{
					machineLockLayer.Show(RequirementsForStage);
				}
			}
		}

		public void init (string lockedString)
		{
			this.lockedString = lockedString;
		}

		public void updateLockState(bool isLocked)
		{
			stageLocked = isLocked;
			
			// Locked machines are drawn at 80% alpha and their lock layer gets the init text;
			// unlocked ones return to opaque white.
			if (isLocked)
			{
				if(m_themeSprite != null)
				{
					m_themeSprite.color = new Color(1f, 1f, 1f, 0.8f);
				}
				
				machineLockLayer.SetLockLayer(lockedString);
			}
			else
			{
				if(m_themeSprite != null)
				{
				m_themeSprite.color = Color.white;
				}
			}
			
			// For BALANCE locks the theme sprite and high-roller indicator are hidden while
			// locked. The first mesh adjuster under the lock layer, inactive ones included, gets
			// the same tint.
			if(m_themeSprite != null && machineLockLayer.lockType == ePandaLockType.BALANCE )
			{
				m_themeSprite.gameObject.SetActive(!isLocked);
				if (highRollerIndic != null) highRollerIndic.gameObject.SetActive(!isLocked);
				var themeTransitionAdjusters = machineLockLayer.GetComponentsInChildren<PandaLobbyButtonMeshAdjuster>(true);
				var themeTransitionAdjuster = themeTransitionAdjusters[0];
				if(themeTransitionAdjuster != null)
				{
					if (isLocked)
					{
						themeTransitionAdjuster.color = new Color(1f, 1f, 1f, 0.8f);
					}
					else
					{
						themeTransitionAdjuster.color = Color.white;
					}
				}
			}

			machineLockLayer.gameObject.SetActive(isLocked);
        }

		public void setButtonStatus(bool enabled)
		{
			button.enabled = enabled;
		}
			
		// Receive when the locked popup closed
		private void OnMachineLockedPopupClose()
		{
			button.enabled = true;
		}

		/// <summary>
		/// Any positive progress blocks presses; zero leaves isDownloading unchanged.
		/// </summary>
		public void setStageDownloadProgress(float progress)
		{
			if (progress > 0)
			{
				isDownloading = true;
			}
			
			stageDownloadLayer.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();
			isDownloading = false;
		}

		/// <summary>
		/// Pops the download indication to 1.2, then shrinks and destroys it; the download layer is
		/// started and presses are blocked.
		/// </summary>
		public void onStageDownloadStarted()
		{	
			// animate and remove the lock
			if (downloadIndication != null)
			{
				GoTweenChain lockDownloadSequence = new GoTweenChain();
				GoTween showLockIndication = downloadIndication.transform.scaleTo(0.1f, new Vector3(1.2f, 1.2f, 1f));
				GoTween hideLockIndication = downloadIndication.transform.scaleTo(0.4f, Vector3.zero);
				lockDownloadSequence.append(showLockIndication).append(hideLockIndication);
				lockDownloadSequence.setOnCompleteHandler( (tween) =>  {
					Destroy(downloadIndication);
				});
				lockDownloadSequence.play();
			}
			
			stageDownloadLayer.StartDownloadSequence();
			
			isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			if (isDownloading)
			{
				onStageDownloadStarted();
			}
		}

		/// <summary>
		/// Grows from zero with an overshoot to 1.05 and a dip to 0.95 before settling at 1, taking
		/// 0.15 seconds per step.
		/// </summary>
		public void RunPopOutAnimation()
		{
			gameObject.transform.localScale = Vector3.zero;

			GoTweenChain popupChain = new GoTweenChain();
			popupChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1f)));
			popupChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1f)));
			popupChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
			popupChain.play();
		}

		public void RunPopInAnimation()
		{
			GoTweenChain popupChain = new GoTweenChain();
			popupChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1f)));
			popupChain.append(gameObject.transform.scaleTo(0.15f, Vector3.zero));
			popupChain.play();
		}

		public bool isMachineLocked()
		{
			return stageLocked;
		}

		private void OnDestroy()
		{
			button.OnClick -= OnMachinePress;
		}
	}
}
