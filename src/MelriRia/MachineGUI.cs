/*
 * Connects the machine's button and toggle items to public events, and writes the numbers other
 * code pushes in to the labels, counters and badges. Awake subscribes every assigned button,
 * builds the balance, premium balance and level helpers from their label objects, and caches the
 * rest positions of the top, bottom and jackpot bars, so it must run before any setter or bar
 * animation uses them. setMachineSettings then looks up the win box component, which setWinAmount
 * and resetWinAmount prefer over the plain win label. Timed indications run as coroutines on this
 * component, so they stop when its object is deactivated or destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia.GUI;

namespace MelriRia
{
	/// <summary>
	/// The machine's buttons and labels (the "Menu" or GUI prefab). Each button raises its event
	/// while it is enabled; Machine listens to the events and writes balance, bet, lines, win,
	/// level, free spins and jackpots back through the setters.
	/// </summary>
	public class MachineGUI : MonoBehaviour
	{
		/// <summary>
		/// An event is raised only if its button is enabled at the moment of the click, and an
		/// event with no listeners is skipped rather than invoked.
		/// </summary>
		public event Action onBetUpPressed;
		public event Action onBetDownPressed;
		public event Action onLinesUpPressed;
		public event Action onLinesDownPressed;
		public event Action onLinesPressed;
		public event Action onMaxBetPressed;
		/// <summary>
		/// The spin events carry the speed held when the button is pressed, which is DEFAULT unless
		/// the quick spin toggle set QUICK.
		/// </summary>
		public event Action<SPIN_SPEED_SETTINGS> onSpinPressed;
		public event Action<SPIN_SPEED_SETTINGS> onSpinSpeedChanged;
		public event Action onCollectPressed;
		public event Action onMoreGamesPressed;
		public event Action onOpenStorePressed;
		public event Action onOpenPremiumStorePressed;
		public event Action OnFacebookConnectPressed;
		public event Action onSettingsPressed;
		public event Action onFanPagePressed;
		public event Action onContactUsPressed;
		public event Action onPayTableButtonPressed;
		public event Action onGambleButtonPressed;
		public event Action onAutoSpin;
		public event Action onAutoSpinStopped;
		public event Action onMoreCoinsPressed;
		public event Action onInboxPressed;

		/// <summary>
		/// Several methods use spinButton, the balance label objects, the win label object and
		/// jackpotGUI without a null check, so those must be assigned; every other reference is
		/// skipped where it is checked.
		/// </summary>
		public SpinButton spinButton;
		public tk2dUIItem betUpButton;
		public tk2dUIItem betDownButton;
		public tk2dUIItem linesUpButton;
		public tk2dUIItem linesDownButton;
		public tk2dUIItem linesButton;
		public tk2dUIItem maxBetButton;
		public tk2dUIItem collectButton;
		public tk2dUIItem moreGamesButton;
		public tk2dUIItem storeButton;
		public tk2dUIItem premiumStoreButton;
		public tk2dUIItem facebookConnectButton;
		public tk2dUIItem settingsButton;
		public tk2dUIItem fanPageButton;
		public tk2dUIItem contactUsButton;
		public tk2dUIItem payTableButton;
		public tk2dUIItem gambleButton;
		public tk2dUIItem autoSpinButton;
		public tk2dUIItem stopAutoSpinButton;
		public tk2dUIItem moreCoinsButton;
		public tk2dUIItem inboxButton;
		public tk2dUIToggleButton quickSpinToggle;
		public tk2dUIToggleButton maxBetToggle;

		/// <summary>
		/// Where both a text mesh and a label object exist for the bet or the total bet, the text
		/// mesh is written and the object is left untouched.
		/// </summary>
		public tk2dTextMesh betLabel;
		public GameObject betLabelObject;
		public tk2dTextMesh totalBetLabel;
		public GameObject totalBetLabelObject;
		public GameObject linesLabelObject;
		public GameObject balanceLabelObject;
		public GameObject premiumBalanceLabelObject;
		public GameObject winLabelObject;
		public GameObject levelLabelObject;
		public GameObject scoreLabelObject;
		public tk2dUIProgressBar scoreProgressBar;
		public Transform levelStar;
		public GameObject freeSpinsObject;
		public GameObject freeSpinsLabelObject;
		public GameObject addedFreeSpinsLabelObject;
		public GameObject giftedFreeSpinsIndication;
		public GameObject collectLabelObject;
		public GameObject coinStoreCollectBadge;
		public GameObject coinStoreCollectLabelObject;
		public GameObject inboxBadge;
		public GameObject inboxCountLabelObject;
		public GameObject moreGamesLabelObject;
		public GameObject betUpLock;
		public GameObject newMaxBetIndication;
		public GameObject maxBetSelectedIndication;
		public GameObject jackpotGUI;
		public GameObject jackpotLabelObject;
		public GameObject jackpotBar;
		/// <summary>
		/// Added to the jackpot bar's cached rest position when the bar pops out; the default puts
		/// it one unit lower.
		/// </summary>
		public Vector3 jackpotBarPopOutOffset = new Vector3(0f, -1f, 0f);
		public GameObject jackpotEligibilityBanner;
		public GameObject jackpotEligibilityLabelObject;
		public GameObject quickHitTooltips;
		public GameObject winBox;
		public GameObject topBar;
		public GameObject bottomBar;
		/// <summary>
		/// Distance in local units that HideBars moves each bar beyond its rest position.
		/// </summary>
		public float barsHideDistance = 3f;
		public GameObject backgroundImage;
		public GameObject symbolsCollection;

		/// <summary>
		/// The speed sent with every spin press; the quick spin toggle, setInitialSpinSpeed and
		/// disableQuickSpin change it.
		/// </summary>
		private SPIN_SPEED_SETTINGS m_SpinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
		private MachineSettings m_MachineSettings;
		private GUIBalanceComponent m_Balance;
		private GUIBalanceComponent m_PremiumBalance;
		private GUILevelComponent m_Level;
		private IMachineGUIWinBoxComponent m_WinBox;
		/// <summary>
		/// Rest positions read once in Awake. ShowBars and the jackpot pop-in return the bars to
		/// exactly these points, whatever positions the bars have when the tweens start.
		/// </summary>
		private Vector3 m_TopBarPosition;
		private Vector3 m_BottomBarPosition;
		private Vector3 m_JackpotBarPosition;
		/// <summary>
		/// Non-null while a pop-out is running, which is how popOutJackpotBar ignores further calls
		/// until the bar is back in place.
		/// </summary>
		private Coroutine m_JackpotBarRoutine;
		/// <summary>
		/// Kept so that a new banner request can stop the previous timer before that timer hides
		/// the banner early.
		/// </summary>
		private Coroutine m_EligibilityRoutine;

		void Awake()
		{
			// Unity calls Awake once per instance, so each button gets a single handler; running
			// this wiring again would raise each event twice per click.
			wire(betUpButton, () => onBetUpPressed);
			wire(betDownButton, () => onBetDownPressed);
			wire(linesUpButton, () => onLinesUpPressed);
			wire(linesDownButton, () => onLinesDownPressed);
			wire(linesButton, () => onLinesPressed);
			wire(maxBetButton, () => onMaxBetPressed);
			wire(collectButton, () => onCollectPressed);
			wire(moreGamesButton, () => onMoreGamesPressed);
			wire(storeButton, () => onOpenStorePressed);
			wire(premiumStoreButton, () => onOpenPremiumStorePressed);
			wire(facebookConnectButton, () => OnFacebookConnectPressed);
			wire(settingsButton, () => onSettingsPressed);
			wire(fanPageButton, () => onFanPagePressed);
			wire(contactUsButton, () => onContactUsPressed);
			wire(payTableButton, () => onPayTableButtonPressed);
			wire(gambleButton, () => onGambleButtonPressed);
			wire(autoSpinButton, () => onAutoSpin);
			wire(stopAutoSpinButton, () => onAutoSpinStopped);
			wire(moreCoinsButton, () => onMoreCoinsPressed);
			wire(inboxButton, () => onInboxPressed);
			if (spinButton != null)
			{
				// The spin button is wired by hand because its event passes the current speed,
				// which wire's parameterless events cannot carry. The check reads the inner UI
				// item, the same one that setButtonsToInSpinState enables and disables.
				tk2dUIItem spinItem = spinButton.UIButton;
				spinItem.OnClick += () =>
				{
					if (spinItem.enabled && onSpinPressed != null)
					{
						onSpinPressed(m_SpinSpeed);
					}
				};
			}
			if (quickSpinToggle != null)
			{
				quickSpinToggle.OnToggle += toggle =>
				{
					// On maps to QUICK and off to DEFAULT, so the stored speed always matches what
					// the toggle shows.
					m_SpinSpeed = toggle.IsOn ? SPIN_SPEED_SETTINGS.QUICK : SPIN_SPEED_SETTINGS.DEFAULT;
					if (onSpinSpeedChanged != null)
					{
						onSpinSpeedChanged(m_SpinSpeed);
					}
				};
			}
			if (balanceLabelObject != null)
			{
				// The balance helpers exist only when their labels do, and the balance methods
				// below call them without a check.
				m_Balance = GUIBalanceComponent.Create(text(balanceLabelObject), gameObject);
			}
			if (premiumBalanceLabelObject != null)
			{
				m_PremiumBalance = GUIBalanceComponent.Create(text(premiumBalanceLabelObject), gameObject);
			}
			if (levelLabelObject != null)
			{
				// The score label is optional, while the progress bar is passed on as it is.
				m_Level = new GUILevelComponent(scoreProgressBar, text(levelLabelObject), scoreLabelObject != null ? text(scoreLabelObject) : null);
			}
			if (topBar != null)
			{
				m_TopBarPosition = topBar.transform.localPosition;
			}
			if (bottomBar != null)
			{
				m_BottomBarPosition = bottomBar.transform.localPosition;
			}
			if (jackpotBar != null)
			{
				m_JackpotBarPosition = jackpotBar.transform.localPosition;
			}
		}

		// A disabled button raises nothing. The event is read when pressed, so later listeners count.
		private void wire(tk2dUIItem button, Func<Action> getEvent)
		{
			if (button == null)
			{
				return;
			}
			button.OnClick += () =>
			{
				Action pressed = getEvent();
				if (button.enabled && pressed != null)
				{
					pressed();
				}
			};
		}

		/// <summary>
		/// Returns the first component on the object that implements ITextComponent; the
		/// non-generic GetComponent plus a cast is what allows the lookup to use an interface type.
		/// </summary>
		private static ITextComponent text(GameObject labelObject)
		{
			return (ITextComponent)labelObject.GetComponent(typeof(ITextComponent));
		}

		/// <summary>
		/// A missing label object is ignored, so a prefab may leave out any label written through
		/// this helper.
		/// </summary>
		private static void setText(GameObject labelObject, string value)
		{
			if (labelObject != null)
			{
				text(labelObject).text = value;
			}
		}

		/// <summary>
		/// Only the item's enabled flag changes, and wire and the spin handler check that flag on
		/// each click; the button stays visible.
		/// </summary>
		private static void setButtonState(tk2dUIItem button, bool state)
		{
			if (button != null)
			{
				button.enabled = state;
			}
		}

		/// <summary>
		/// Called after Awake. If the win box object lacks the component, m_WinBox stays null and
		/// win amounts go straight to the win label.
		/// </summary>
		public void setMachineSettings(MachineSettings machineSettings)
		{
			m_MachineSettings = machineSettings;
			if (winBox != null)
			{
				m_WinBox = (IMachineGUIWinBoxComponent)winBox.GetComponent(typeof(IMachineGUIWinBoxComponent));
			}
			if (m_WinBox != null)
			{
				m_WinBox.initializeWinBoxComponent(machineSettings);
				m_WinBox.setWinTextComponent(text(winLabelObject));
				m_WinBox.setInitialWinLabelText();
			}
			if (jackpotLabelObject != null)
			{
				// Showing or hiding here is separate from the buttons' enabled flags set
				// elsewhere.
				jackpotLabelObject.SetActive(machineSettings.JACKPOT_CONFIGURATION.hasJackpot);
			}
			if (gambleButton != null)
			{
				gambleButton.gameObject.SetActive(machineSettings.ENABLE_GAMBLE);
			}
		}

		public void setInitialSpinSpeed(SPIN_SPEED_SETTINGS speed)
		{
			m_SpinSpeed = speed;
			// Nothing is done to the toggle when it already matches; for example, a saved QUICK
			// with the toggle already on only stores the speed.
			if (quickSpinToggle != null && quickSpinToggle.IsOn != (speed == SPIN_SPEED_SETTINGS.QUICK))
			{
				// Set without raising onSpinSpeedChanged: this is the saved choice, not a press.
				Action<SPIN_SPEED_SETTINGS> listeners = onSpinSpeedChanged;
				onSpinSpeedChanged = null;
				quickSpinToggle.IsOn = speed == SPIN_SPEED_SETTINGS.QUICK;
				// Restoring the saved delegate puts back every listener that was subscribed before
				// the assignment.
				onSpinSpeedChanged = listeners;
			}
		}

		public void disableQuickSpin()
		{
			// Hiding the toggle alone would leave a QUICK speed in force, so the speed is reset as
			// well.
			m_SpinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
			if (quickSpinToggle != null)
			{
				quickSpinToggle.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Clears the indications left over from before the spin. A banner timer that is still
		/// running goes on and sets its object inactive again when it ends.
		/// </summary>
		public void onPerformSpin()
		{
			if (jackpotEligibilityBanner != null)
			{
				jackpotEligibilityBanner.SetActive(false);
			}
			if (maxBetSelectedIndication != null)
			{
				maxBetSelectedIndication.SetActive(false);
			}
		}

		// While spinning the bet and line controls are locked; the spin button stays usable only
		// to stop the spin.
		public void setButtonsToInSpinState(bool isInSpin, MachineType machineType, bool isStopSpinEnabled)
		{
			setButtonState(betUpButton, !isInSpin);
			setButtonState(betDownButton, !isInSpin);
			setButtonState(linesUpButton, !isInSpin);
			setButtonState(linesDownButton, !isInSpin);
			setButtonState(linesButton, !isInSpin);
			setButtonState(maxBetButton, !isInSpin);
			setButtonState(payTableButton, !isInSpin);
			setButtonState(moreGamesButton, !isInSpin);
			// The gamble button is only switched off here, and leaving a spin does not switch it
			// back on; EnableGambleButton does that.
			if (isInSpin)
			{
				setButtonState(gambleButton, false);
			}
			// Example: in a spin with stop spin enabled, !true || true is true, so the button
			// stays active; with stop spin disabled it stays off until setButtonsToInSpinState is
			// called with isInSpin false.
			setButtonState(spinButton.UIButton, !isInSpin || isStopSpinEnabled);
		}

		public void EnableSpinButton()
		{
			spinButton.UIButton.enabled = true;
		}

		public void DisableSpinButton()
		{
			spinButton.UIButton.enabled = false;
		}

		public void EnableGambleButton()
		{
			setButtonState(gambleButton, true);
		}

		public void DisableGambleButton()
		{
			setButtonState(gambleButton, false);
		}

		public void showAutoSpin()
		{
			// Replaces the auto spin button with the stop button; disableAutoSpin swaps them back.
			if (autoSpinButton != null)
			{
				autoSpinButton.gameObject.SetActive(false);
			}
			if (stopAutoSpinButton != null)
			{
				stopAutoSpinButton.gameObject.SetActive(true);
			}
		}

		public void disableAutoSpin()
		{
			if (stopAutoSpinButton != null)
			{
				stopAutoSpinButton.gameObject.SetActive(false);
			}
			if (autoSpinButton != null)
			{
				autoSpinButton.gameObject.SetActive(true);
			}
		}

		public void setBetUpButtonState(bool state, bool isLocked)
		{
			setButtonState(betUpButton, state);
			// The lock icon is set apart from the enabled flag, so the button can be disabled
			// without showing the lock.
			if (betUpLock != null)
			{
				betUpLock.SetActive(isLocked);
			}
		}

		public void setBetDownButtonState(bool state)
		{
			setButtonState(betDownButton, state);
		}

		public void setLineUpButtonState(bool state)
		{
			setButtonState(linesUpButton, state);
		}

		public void setLineDownButtonState(bool state)
		{
			setButtonState(linesDownButton, state);
		}

		public void setMaxBetButtonState(bool state)
		{
			setButtonState(maxBetButton, state);
		}

		public void updateMaxBetToggle(int maxBetForPlayerIndex, int currentBetIndex)
		{
			if (maxBetToggle != null)
			{
				// Both values are bet indices: with the player's maximum at index 5, a current
				// index of 5 or higher turns the toggle on.
				maxBetToggle.IsOn = maxBetForPlayerIndex <= currentBetIndex;
			}
		}

		/// <summary>
		/// Each call starts its own timer, so after several calls in a row the indication hides
		/// when the earliest timer ends.
		/// </summary>
		public void showMaxBetSelected()
		{
			StartCoroutine(showForSeconds(maxBetSelectedIndication, 1.5f));
		}

		public void showNewMaxBet()
		{
			StartCoroutine(showForSeconds(newMaxBetIndication, 3f));
		}

		public void setBet(long bet)
		{
			// Bet, total bet, win and jackpot figures all go through the same
			// Tools.getNumericFormatString formatting.
			string value = Tools.getNumericFormatString(bet);
			if (betLabel != null)
			{
				betLabel.text = value;
			}
			else
			{
				setText(betLabelObject, value);
			}
		}

		public void setTotalBet(long totalBet, bool isMaxBet)
		{
			string value = Tools.getNumericFormatString(totalBet);
			if (totalBetLabel != null)
			{
				totalBetLabel.text = value;
			}
			else
			{
				setText(totalBetLabelObject, value);
			}
			// Sets the same max bet toggle that updateMaxBetToggle sets, but here from the
			// caller's flag instead of from indices.
			if (maxBetToggle != null)
			{
				maxBetToggle.IsOn = isMaxBet;
			}
		}

		public void setLines(int lines)
		{
			setText(linesLabelObject, lines.ToString());
		}

		/// <summary>
		/// Passes a one-second rise to the helper; setBalanceImmediate sets the value without it.
		/// </summary>
		public void setBalance(long balance)
		{
			m_Balance.setBalance(balance, 1f);
		}

		public void setBalance(long balance, float riseAnimationDuration)
		{
			m_Balance.setBalance(balance, riseAnimationDuration);
		}

		public void setBalanceImmediate(long balance)
		{
			m_Balance.setImmediate(balance);
		}

		public void addToDisplayedBalance(long change)
		{
			m_Balance.addToDisplayedBalance(change);
		}

		public void setPremiumBalance(long balance)
		{
			m_PremiumBalance.setBalance(balance, 1f);
		}

		public void setPremiumBalanceImmediate(long balance)
		{
			m_PremiumBalance.setImmediate(balance);
		}

		public void addToDisplayedPremiumBalance(long change)
		{
			m_PremiumBalance.addToDisplayedBalance(change);
		}

		public Vector3 getBalanceLabelPosition()
		{
			return balanceLabelObject.transform.position;
		}

		public Vector3 getPremiumBalanceLabelPosition()
		{
			return premiumBalanceLabelObject.transform.position;
		}

		public void shootCoinsAnimationFromPosition(Vector3 position)
		{
			Tools.ShootCoinsAt(position, getBalanceLabelPosition(), 2f, 20, this);
		}

		public void shootPremiumCoinsAnimationFromPosition(Vector3 position)
		{
			Tools.ShootPremiumCoinsAt(position, getPremiumBalanceLabelPosition(), 2f, 20, this);
		}

		/// <summary>
		/// When a win box exists, the amount and the total bet both go to it for display; otherwise
		/// only the formatted amount is written to the win label.
		/// </summary>
		public void setWinAmount(long winAmount, long totalBet)
		{
			if (m_WinBox != null)
			{
				m_WinBox.setWinAmount(winAmount, totalBet);
			}
			else
			{
				setText(winLabelObject, Tools.getNumericFormatString(winAmount));
			}
		}

		/// <summary>
		/// Uses the same fallback as setWinAmount, but the win box receives only the current
		/// amount.
		/// </summary>
		public void resetWinAmount(long currentWinAmount, long totalBet)
		{
			if (m_WinBox != null)
			{
				m_WinBox.resetWinAmount(currentWinAmount);
			}
			else
			{
				setText(winLabelObject, Tools.getNumericFormatString(currentWinAmount));
			}
		}

		public Vector3 getWinTextPosition()
		{
			return winLabelObject.transform.position;
		}

		public Vector3 getSpinButtonPosition()
		{
			return spinButton.transform.position;
		}

		public void setScore(long score, int level)
		{
			m_Level.setScore(score, level);
		}

		public void setLevel(int level)
		{
			m_Level.setLevel(level);
		}

		public Transform getLevelStarTransform()
		{
			return levelStar;
		}

		public void setFreeSpins(int freeSpins)
		{
			setFreeSpins(freeSpins, false);
		}

		public void setFreeSpins(int freeSpins, bool isGift)
		{
			// A count of zero or less hides the counter and the gift mark, but the label text is
			// still written, for example "0".
			if (freeSpinsObject != null)
			{
				freeSpinsObject.SetActive(0 < freeSpins);
			}
			setText(freeSpinsLabelObject, freeSpins.ToString());
			if (giftedFreeSpinsIndication != null)
			{
				giftedFreeSpinsIndication.SetActive(isGift && 0 < freeSpins);
			}
		}

		public void addedFreeSpinsAnimation(int addedFreeSpins)
		{
			addedFreeSpinsAnimation(addedFreeSpins, false);
		}

		// "+N" pops up over the free spins counter for a moment.
		public void addedFreeSpinsAnimation(int addedFreeSpins, bool isGift)
		{
			if (addedFreeSpinsLabelObject == null)
			{
				return;
			}
			// The label starts at zero scale and grows to full size over 0.3 seconds, and it stays
			// active for 1.5 seconds counted from the same moment.
			setText(addedFreeSpinsLabelObject, "+" + addedFreeSpins);
			addedFreeSpinsLabelObject.transform.localScale = Vector3.zero;
			Go.addTween(new GoTween(addedFreeSpinsLabelObject.transform, 0.3f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.BackOut)));
			StartCoroutine(showForSeconds(addedFreeSpinsLabelObject, 1.5f));
		}

		public void setCollectState(bool canCollect, string collectText)
		{
			setButtonState(collectButton, canCollect);
			setText(collectLabelObject, collectText);
		}

		public void setCoinStoreCollectState(bool canCollect, string collectText, bool hasTakenCoinStoreBonus)
		{
			if (coinStoreCollectBadge != null)
			{
				// The badge shows only when collecting is possible and the bonus has not been
				// taken; the text is written in either case.
				coinStoreCollectBadge.SetActive(canCollect && !hasTakenCoinStoreBonus);
			}
			setText(coinStoreCollectLabelObject, collectText);
		}

		public void SetInboxCount(int count)
		{
			if (inboxBadge != null)
			{
				// A count of zero hides the badge, while the count label still reads "0".
				inboxBadge.SetActive(0 < count);
			}
			setText(inboxCountLabelObject, count.ToString());
		}

		public void setMoreGamesButtonText(string buttonText)
		{
			setText(moreGamesLabelObject, buttonText);
		}

		public GameObject getJackpotGUI()
		{
			return jackpotGUI;
		}

		public void setJackpot(long jackpot)
		{
			setText(jackpotLabelObject, Tools.getNumericFormatString(jackpot));
		}

		// Each progressive jackpot's label is the jackpot GUI's child named after its type.
		public void setProgressiveJackpotAmount(eJackpotType jackpotType, long amount)
		{
			// Find searches the jackpot GUI's direct children for one whose name equals the enum
			// value's name.
			Transform label = jackpotGUI.transform.Find(jackpotType.ToString());
			((ITextComponent)label.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(amount);
		}

		// An ineligible progressive is shown in the disabled bet colour.
		public void setProgressiveJackpotStatus(eJackpotType jackpotType, bool isEligible)
		{
			Transform label = jackpotGUI.transform.Find(jackpotType.ToString());
			ILabelFontChanger fontChanger = (ILabelFontChanger)label.GetComponent(typeof(ILabelFontChanger));
			// A label that has no font changer keeps its colour.
			if (fontChanger == null)
			{
				return;
			}
			if (isEligible)
			{
				fontChanger.RevertColorToEnabledBet();
			}
			else
			{
				fontChanger.ChangeColorToDisabledBet();
			}
		}

		public void shouldEnableQuickHitTooltips(bool shouldEnable)
		{
			if (quickHitTooltips != null)
			{
				quickHitTooltips.SetActive(shouldEnable);
			}
		}

		public void showJackpotEligibiltyBanner(int seconds, bool isEligible)
		{
			if (jackpotEligibilityBanner == null)
			{
				return;
			}
			setText(jackpotEligibilityLabelObject, isEligible ? "JACKPOT ELIGIBLE" : "RAISE BET FOR JACKPOT");
			// Stopping the old timer first means the new banner is shown for its full number of
			// seconds.
			if (m_EligibilityRoutine != null)
			{
				StopCoroutine(m_EligibilityRoutine);
			}
			m_EligibilityRoutine = StartCoroutine(showForSeconds(jackpotEligibilityBanner, seconds));
		}

		// The jackpot bar slides out by its offset and back after the given seconds.
		public void popOutJackpotBar(int seconds)
		{
			// A call made while the bar is out or on its way back is dropped, not queued.
			if (jackpotBar == null || m_JackpotBarRoutine != null)
			{
				return;
			}
			m_JackpotBarRoutine = StartCoroutine(popOutJackpotBarRoutine(seconds));
		}

		private IEnumerator popOutJackpotBarRoutine(int seconds)
		{
			GoTween popOut = new GoTween(jackpotBar.transform, 0.3f, new GoTweenConfig().localPosition(m_JackpotBarPosition + jackpotBarPopOutOffset));
			Go.addTween(popOut);
			// The wait begins as soon as the pop-out tween is added, so its 0.3 seconds count
			// toward the given time.
			yield return new WaitForSeconds(seconds);
			GoTween popIn = new GoTween(jackpotBar.transform, 0.3f, new GoTweenConfig().localPosition(m_JackpotBarPosition));
			Go.addTween(popIn);
			// Waiting for the pop-in to finish keeps m_JackpotBarRoutine set until the bar has
			// returned, so no new pop-out can start during the return.
			yield return StartCoroutine(popIn.waitForCompletion());
			m_JackpotBarRoutine = null;
		}

		// The top bar slides up and the bottom bar down, out of view.
		public void HideBars(float duration)
		{
			// Targets are computed from the rest positions, so hiding twice moves the bars no
			// further. Example: a top bar resting at y 4 with the default distance of 3 moves to y
			// 7.
			moveBar(topBar, m_TopBarPosition + new Vector3(0f, barsHideDistance, 0f), duration);
			moveBar(bottomBar, m_BottomBarPosition - new Vector3(0f, barsHideDistance, 0f), duration);
		}

		public void ShowBars(float duration)
		{
			moveBar(topBar, m_TopBarPosition, duration);
			moveBar(bottomBar, m_BottomBarPosition, duration);
		}

		/// <summary>
		/// Unassigned bars are skipped, and each call adds a separate tween for the bar.
		/// </summary>
		private void moveBar(GameObject bar, Vector3 localPosition, float duration)
		{
			if (bar != null)
			{
				Go.addTween(new GoTween(bar.transform, duration, new GoTweenConfig().localPosition(localPosition)));
			}
		}

		/// <summary>
		/// A null object ends the routine at once. Otherwise the object is made active for the
		/// given seconds and then inactive, whatever its state was before.
		/// </summary>
		private IEnumerator showForSeconds(GameObject indication, float seconds)
		{
			if (indication == null)
			{
				yield break;
			}
			indication.SetActive(true);
			yield return new WaitForSeconds(seconds);
			indication.SetActive(false);
		}
	}
}
