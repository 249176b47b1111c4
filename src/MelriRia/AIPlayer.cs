/*
 * Plays the game unattended. On start it triples the time scale and launches watcher coroutines
 * that check for popup screens on each frame and dismiss them with simulated clicks. After five
 * seconds it looks for the stage object to decide between lobby play and machine play. In the
 * lobby it opens a random machine and picks a random preview option, then checks the stage again.
 * In a machine it chains spins off the view's spin-end event and raises spinEnded for each one.
 * After SpinsPerMachine spins it presses the more-games button and returns to the stage check.
 */
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// This is the AIPlayer class
/// </summary>

namespace MelriRia
{
	public class AIPlayer : MonoBehaviour
	{
		
		/// <summary>
		/// This is the delegate for when a spin ends
		/// </summary>
		public delegate void onSpinEnded();

		
		/// <summary>
		/// This is the event called when a spin ends
		/// </summary>
		public event onSpinEnded spinEnded;

		/// <summary>
		/// Set when a machine is entered; PerformSpinCoroutine and ExitMachineRoutine read its spin
		/// and more-games buttons, so spins may only start after MachineInteractionCoroutine has
		/// assigned it.
		/// </summary>
		private MachineGUI _machineGUI;
		
		private const int SpinsPerMachine = 20;
		/// <summary>
		/// Number of spin ends since the current machine was entered; reset on entry and when it
		/// reaches SpinsPerMachine.
		/// </summary>
		private int currentSpins;

		/// <summary>
		/// This is the start function
		/// </summary>
		private void Start()
		{
			// WaitForSeconds counts scaled time, so every delay in this class passes three times
			// faster in real time; the 5-second stage wait takes about 1.7 real seconds.
			Time.timeScale = 3;

			// Each watcher runs on its own for the life of this object; apart from the promo
			// watcher, which stops after its first close, they never end.
			StartCoroutine(ClosePromoScreenCoroutine());
			StartCoroutine(CloseLevelUpScreenCoroutine());
			StartCoroutine(CloseWinScatterScreenCoroutine());
			StartCoroutine(CloseWinBigScreenCoroutine());

			StartCoroutine(CloseRateWindowCoroutine());
			StartCoroutine(CloseJackpotWinScreenCoroutine());
			StartCoroutine(CloseWinBonusScreenCoroutine());
			StartCoroutine(CloseCoinStoreScreenCoroutine());
			StartCoroutine(CloseBonusScreenCoroutine());
			StartCoroutine(CloseInterstitialScreenCoroutine());
			StartCoroutine(CloseStageUnlockPopupCoroutine());
			StartCoroutine(CloseSideExperienceScreens());

			StartCoroutine(InteractAccordingToStage());
		}

		private IEnumerator InteractAccordingToStage()
		{
			// The stage lookup waits five seconds first so the stage object has time to appear
			// after a scene change.
			yield return new WaitForSeconds(5);

			GameObject stage = GameObject.Find("stage");

			if (stage == null)
			{
				// Falls back to the name Unity gives an instantiated prefab.
				stage = GameObject.Find("stage(Clone)");
			}

			if (stage == null)
			{
				Debug.LogError("Could not find stage, cannot operate without one");
				yield break;
			}

			// Both component checks run, so a stage with both a Lobby and a Machine would start
			// both routines.
			Lobby lobby = stage.GetComponent<Lobby>();

			if (lobby != null)
			{
				StartCoroutine(LobbyInteractionRoutine());
			}

			Machine machine = stage.GetComponent<Machine>();

			if (machine != null)
			{
				StartCoroutine(MachineInteractionCoroutine());
			}
		}
		
		/// <summary>
		/// Scans side-feature popups in a fixed order. The first six kinds wait 3 s, click, wait 3
		/// s and restart the scan with continue. The pack and free-spins summary branches have no
		/// continue, so one pass can close both and then still reach the frame yield.
		/// </summary>
		private IEnumerator CloseSideExperienceScreens()
		{
			while (true)
			{
				RespinEndScreen respinEndScreen = FindObjectOfType<RespinEndScreen>();
				if (respinEndScreen != null)
				{
					yield return new WaitForSeconds(3);
					respinEndScreen.m_CloseButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				RaceEndedPopupScript raceEndPopup = FindObjectOfType<RaceEndedPopupScript>();
				if (raceEndPopup != null)
				{
					yield return new WaitForSeconds(3);
					raceEndPopup.m_CloseButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}
				
				RaceStartedPopupScript raceStartedPopupScript = FindObjectOfType<RaceStartedPopupScript>();
				if (raceStartedPopupScript != null)
				{
					yield return new WaitForSeconds(3);
					raceStartedPopupScript.m_CloseButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				SymbolSideBarInstructionScreen sideBarInstructionScreen = FindObjectOfType<SymbolSideBarInstructionScreen>();
				if (sideBarInstructionScreen != null)
				{
					yield return new WaitForSeconds(3);
					sideBarInstructionScreen.closeButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				SymbolSideBarWinScreen sideBarWinScreen = FindObjectOfType<SymbolSideBarWinScreen>();
				if (sideBarWinScreen != null)
				{
					yield return new WaitForSeconds(3);
					sideBarWinScreen.button.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				ProgressiveJackpotScreen progressiveJackpotScreen = FindObjectOfType<ProgressiveJackpotScreen>();
				if (progressiveJackpotScreen != null)
				{
					yield return new WaitForSeconds(3);
					// The progressive jackpot screen is dismissed through its bronze button.
					progressiveJackpotScreen.m_BronzeButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				SinglePackScreen singlePackScreen = FindObjectOfType<SinglePackScreen>();
				if (singlePackScreen != null)
				{
					yield return new WaitForSeconds(3);
					singlePackScreen.Close();
					yield return new WaitForSeconds(3);
				}

				FreeSpinsSummaryScreen summaryScreen = FindObjectOfType<FreeSpinsSummaryScreen>();
				if (summaryScreen != null)
				{
					yield return new WaitForSeconds(3);
					summaryScreen.closeButtonObject.GetComponent<tk2dUIItem>().SimulateClick();
					yield return new WaitForSeconds(3);
				}

				yield return null;
			}
		}

		/// <summary>
		/// If no machine buttons exist yet, this starts a fresh copy of itself after one second and
		/// ends, so only one copy polls at a time.
		/// </summary>
		private IEnumerator LobbyInteractionRoutine()
		{
			PandaSlotsLobbyGUI lobbyGui = FindObjectOfType<PandaSlotsLobbyGUI>();

			Object[] pandaMachineButtons = FindObjectsOfType(typeof(PandaSlotsLobbyMachineButton));

			if (pandaMachineButtons.Length == 0)
			{
				yield return new WaitForSeconds(1);
				StartCoroutine(LobbyInteractionRoutine());
				yield break;
			}

			// Random.Range with int arguments excludes the upper bound: with 4 buttons the index
			// is 0 to 3.
			Object machineButton = pandaMachineButtons[Random.Range(0, pandaMachineButtons.Length)];

			PandaSlotsLobbyMachineButton pandaMachineButton = machineButton as PandaSlotsLobbyMachineButton;
			// The first click is followed by a wait for the button's download layer to go
			// inactive. Only then is the same button clicked again.
			pandaMachineButton.button.SimulateClick();

			yield return new WaitForSeconds(0.1f);

			while (pandaMachineButton.stageDownloadLayer.isActiveAndEnabled)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			pandaMachineButton.button.SimulateClick();

			yield return new WaitForSeconds(0.5f);

			// Waits until the preview screen is open.
			PandaPreviewScreen previewScreen = FindObjectOfType<PandaPreviewScreen>();

			// Polls every 0.1 s until a preview screen exists.
			while (previewScreen == null)
			{
				yield return new WaitForSeconds(0.1f);
				previewScreen = FindObjectOfType<PandaPreviewScreen>();
			}

			yield return new WaitForSeconds(0.5f);

			PandaPreviewScreenButton[] previewScreenButtons = previewScreen.gameObject.GetComponentsInChildren<PandaPreviewScreenButton>();
			Debug.LogError(previewScreenButtons.Length);
			PandaPreviewScreenButton randomPreviewScreenButton = previewScreenButtons[Random.Range(0, previewScreenButtons.Length)];
			randomPreviewScreenButton.m_UiItem.SimulateClick();
			
			yield return new WaitForSeconds(0.5f);

			// Returns to the stage check, which after its 5-second delay should find the machine
			// stage that was just opened.
			StartCoroutine(InteractAccordingToStage());
		}

		/// <summary>
		/// Runs once per machine entry. It subscribes OnSpinEnd to the view and starts the first
		/// spin; every later spin is triggered from OnSpinEnd, not from this coroutine.
		/// </summary>
		private IEnumerator MachineInteractionCoroutine()
		{
			MachineView _machineView = FindObjectOfType<MachineView>();
			
			_machineView.onSpinEnd += OnSpinEnd;

			_machineGUI = FindObjectOfType<MachineGUI>();

			PuzzleBag puzzleBag = FindObjectOfType<PuzzleBag>();

			if (puzzleBag != null)
			{
				yield return new WaitForSeconds(.5f);
				// A puzzle bag screen, if present, is clicked away before spinning starts.
				puzzleBag.screenButton.GetComponent<tk2dUIItem>().SimulateClick();				
			}

			currentSpins = 0;

			PerformSpin();

			yield return null;
		}

		private IEnumerator WaitForStageToBeReadyCoroutine()
		{
			while (FindObjectOfType<MachineView>() == null)
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Unlike the other watchers, this one ends after closing one promo screen.
		/// </summary>
		private IEnumerator ClosePromoScreenCoroutine()
		{
			while (true)
			{
				SalePromoScreen salePromoScreen = FindObjectOfType<SalePromoScreen>();
				
				if (salePromoScreen != null)
				{
					yield return new WaitForSeconds(2);
					salePromoScreen.closeButton.SimulateClick();
					yield break;
				}

				yield return null;
			}
		}

		private IEnumerator CloseLevelUpScreenCoroutine()
		{
			while (true)
			{
				LevelUpScreen levelUpScreen = FindObjectOfType<LevelUpScreen>();
				
				if (levelUpScreen != null)
				{
					// The classic level-up screen gets two clicks a second apart. The panda
					// variant gets close, collect and screen-button clicks, each followed by 3 s.
					yield return new WaitForSeconds(1);
					levelUpScreen.closeButton.SimulateClick();
					yield return new WaitForSeconds(1);
					levelUpScreen.closeButton.SimulateClick();
					yield return null;
					continue;
				}

				PandaLevelUpScreen pandaLevelUp = FindObjectOfType<PandaLevelUpScreen>();

				if (pandaLevelUp != null)
				{
					pandaLevelUp.closeButton.SimulateClick();
					yield return new WaitForSeconds(3);
					pandaLevelUp.collectButton.SimulateClick();
					yield return new WaitForSeconds(3);
					pandaLevelUp.screenButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}
				
				yield return null;
			}
		}

		/// <summary>
		/// Single-click watcher: after the click it checks again on the next frame. A screen that
		/// is still open is clicked again after the same delay.
		/// </summary>
		private IEnumerator CloseWinScatterScreenCoroutine()
		{
			while (true)
			{
				WinScatterScreen winScatterScreen = FindObjectOfType<WinScatterScreen>();
				
				if (winScatterScreen != null)
				{
					yield return new WaitForSeconds(1);
					winScatterScreen.m_CloseButton.SimulateClick();
				}
				
				yield return null;
			}
		}
		
		private IEnumerator CloseWinBigScreenCoroutine()
		{
			while (true)
			{
				WinBigScreen winBigScreen = FindObjectOfType<WinBigScreen>();

				if (winBigScreen != null)
				{
					// The classic big-win close button is clicked twice a second apart. The panda
					// mega, big and ultra win screens are collected instead, with the ultra screen
					// given 10 s first.
					yield return new WaitForSeconds(1);
					winBigScreen.m_CloseButton.SimulateClick();
					yield return new WaitForSeconds(1);
					winBigScreen.m_CloseButton.SimulateClick();
					continue;
				}

				PandaMegaWinScreen megaWinScreen = FindObjectOfType<PandaMegaWinScreen>();

				if (megaWinScreen != null)
				{
					yield return new WaitForSeconds(3);
					megaWinScreen._collectButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				PandaBigWinScreen bigWinScreen = FindObjectOfType<PandaBigWinScreen>();

				if (bigWinScreen != null)
				{
					yield return new WaitForSeconds(3);
					bigWinScreen._collectButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				PandaUltraWinScreen ultraWinScreen = FindObjectOfType<PandaUltraWinScreen>();

				if (ultraWinScreen != null)
				{
					yield return new WaitForSeconds(10);
					ultraWinScreen._collectButton.SimulateClick();
					yield return new WaitForSeconds(3);
					continue;
				}

				yield return null;
			}
		}
		
		private IEnumerator CloseRateWindowCoroutine()
		{
			while (true)
			{
				RateWindow rateWindow = FindObjectOfType<RateWindow>();
				
				if (rateWindow != null)
				{
					yield return new WaitForSeconds(1);
					rateWindow.closeBtn.SimulateClick();
				}
				
				yield return null;
			}
		}
		
		private IEnumerator CloseJackpotWinScreenCoroutine()
		{
			while (true)
			{
				JackpotWinScreen jackpotWinScreen = FindObjectOfType<JackpotWinScreen>();
				
				if (jackpotWinScreen != null)
				{
					yield return new WaitForSeconds(2);
					jackpotWinScreen.m_CloseButton.SimulateClick();
				}
				
				yield return null;
			}
		}
		
		private IEnumerator CloseWinBonusScreenCoroutine()
		{
			while (true)
			{
				WinBonusScreen winBonusScreen = FindObjectOfType<WinBonusScreen>();
				
				if (winBonusScreen != null)
				{
					yield return new WaitForSeconds(2);
					winBonusScreen.m_CloseButton.SimulateClick();
				}
				
				yield return null;
			}
		}
		
		/// <summary>
		/// Closes the bonus object's Screen component if it has one. Then, 3 s later, it calls
		/// closeBonusScreen on the scene's Machine whether or not a Screen was found.
		/// </summary>
		private IEnumerator CloseBonusScreenCoroutine()
		{
			while (true)
			{
				AbstractBonus bonusScreen = FindObjectOfType<AbstractBonus>();
				
				if (bonusScreen != null)
				{
					yield return new WaitForSeconds(3);

					Screen screen = bonusScreen.GetComponent<Screen>();
					if (screen != null)
					{
						screen.Close();
					}

					yield return new WaitForSeconds(3);

					Machine machine = FindObjectOfType<Machine>();
					machine.closeBonusScreen();
				}
				
				yield return null;
			}
		}

		/// <summary>
		/// Also waits 2 s after the click so the same popup is not clicked again while it closes.
		/// </summary>
		private IEnumerator CloseStageUnlockPopupCoroutine()
		{
			while (true)
			{
				PandaStageUnlockScreen stageUnlockScreen = FindObjectOfType<PandaStageUnlockScreen>();

				if (stageUnlockScreen != null)
				{
					yield return new WaitForSeconds(2);
					stageUnlockScreen.closeButton.GetComponent<tk2dUIItem>().SimulateClick();
					yield return new WaitForSeconds(2);
				}
				
				yield return null;
			}			
		}
		
		private IEnumerator CloseInterstitialScreenCoroutine()
		{
			while (true)
			{
				InterstitialScreen interstitialScreen = FindObjectOfType<InterstitialScreen>();
				
				if (interstitialScreen != null)
				{
					yield return new WaitForSeconds(2);
					interstitialScreen.closeButton.SimulateClick();
				}
				
				yield return null;
			}			
		}

		private IEnumerator CloseCoinStoreScreenCoroutine()
		{
			while (true)
			{
				CoinStoreScreen coinStoreScreen = FindObjectOfType<CoinStoreScreen>();

				if (coinStoreScreen != null)
				{
					yield return new WaitForSeconds(2);
					coinStoreScreen.closeButton.SimulateClick();
				}


				yield return null;
			}
		}

		/// <summary>
		/// Leaves the machine through the more-games button. It waits 5 s and then starts the stage
		/// check, which adds its own 5 s before acting.
		/// </summary>
		private IEnumerator ExitMachineRoutine()
		{
			_machineGUI.moreGamesButton.SimulateClick();

			yield return new WaitForSeconds(5);

			StartCoroutine(InteractAccordingToStage());
		}

		/// <summary>
		/// Raises spinEnded before counting, so observers see every spin, including the last one
		/// before leaving. With SpinsPerMachine 20, spin ends 1 to 19 each queue another spin, and
		/// the 20th starts the exit and resets the count.
		/// </summary>
		private void OnSpinEnd(IMachineView view)
		{
			if (spinEnded != null)
			{
				spinEnded();
			}
			
			currentSpins += 1;

			if (currentSpins == SpinsPerMachine)
			{
				StartCoroutine(ExitMachineRoutine());
				currentSpins = 0;
			}
			else
			{
				PerformSpin();
			}
		}
		
		private void PerformSpin()
		{
			StartCoroutine(PerformSpinCoroutine());
		}

		private IEnumerator PerformSpinCoroutine()
		{
			// A one-second pause separates each spin-end from the next spin click.
			yield return new WaitForSeconds(1);
			_machineGUI.spinButton.UIButton.SimulateClick();
		}
	}
}
