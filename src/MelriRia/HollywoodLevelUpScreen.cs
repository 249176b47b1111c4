/*
 * Presents the full-size level-up popup with the new level, the bonus coins and, when the level
 * unlocks a bet, a bet-unlock panel. A pair of check boxes holds a minimized preference, with one
 * box shown at a time. Construct fills the texts and hooks the collect and full-screen buttons.
 * Either button, or the auto-spin timer started on enable, closes through Screen.Close. The close
 * callback reports a changed preference, then runs onCloseCallback and onCloseScreen. isMinimized
 * and isAutoSpin are read by Construct and OnEnable, so they must be set first.
 */
using UnityEngine;
using TMPro;
using System;
using MelriRia;

namespace MelriRia
{
[RequireComponent (typeof (Screen))]
public class HollywoodLevelUpScreen : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private tk2dUIItem m_collectButton;

	[SerializeField]
	private tk2dUIItem m_ScreenButton;

	[SerializeField]
	private GameObject m_BetUnlockGameObject;

	[SerializeField]
	private tk2dUIItem m_CheckedBox;

	[SerializeField]
	private tk2dUIItem m_UnCheckedBox;

	public float m_CloseWindowDelay = 8.0f;

	#endregion

	#region Class Variables
	bool m_IsAnimationFinished;
	Screen m_screen;
	int m_NewMaxBet;
	[SerializeField]
	TextMeshPro m_NewLevelText;
	[SerializeField]
	TextMeshPro m_CoinsText;
	bool m_IsChecked;
	int newLevel;
	long bonusAmount;
	Action onCloseCallback;
	public bool isMinimized;

	[HideInInspector]
	public bool isAutoSpin;
	public Action<bool> onMinimizedValueChanged;

	public Action onCloseScreen;
	#endregion


	#region Unity Functions
	private void Awake ()
	{
		m_screen = gameObject.GetComponent<Screen> ();

		// Each box switches to the opposite state, so clicking the checked box unchecks it.
		m_CheckedBox.OnClick += () => changeCheckState(false);
		m_UnCheckedBox.OnClick += () => changeCheckState(true);
	}

	private void OnEnable()
	{
		// isAutoSpin is read when the object is enabled, so it has to be set before activation.
		if (isAutoSpin)
		{
			StartCoroutine (Tools.waitRoutine (m_CloseWindowDelay, () => 
			{
				onCollectPressed ();
			}));
		}
	}
	#endregion

	#region Init Functions
	public void Construct (int newLevel, long bonusAmount, Action onCloseCallback)
	{
		this.newLevel = newLevel;
		this.bonusAmount = bonusAmount;
		this.onCloseCallback = onCloseCallback;
		m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
		m_NewLevelText.text = newLevel.ToString ();
		m_collectButton.OnClick += onCollectPressed;
		m_ScreenButton.OnClick += onCollectPressed;

		if (LevelComponent.hasBetUnlock (newLevel))
		{
			m_BetUnlockGameObject.SetActive (true);
			m_NewMaxBet = LevelComponent.getMaxBetForLevel (newLevel);
		}
		else
		{
			m_BetUnlockGameObject.SetActive (false);
		}

		// The box starts out matching the current minimized setting, and onCollectPressed compares
		// against it to detect a change.
		m_IsChecked = isMinimized;
		changeCheckState(m_IsChecked);
	}
	#endregion
		
	/// <summary>
	/// Handles on collect button pressed
	/// </summary>
	private void onCollectPressed ()
	{
		// Both buttons are disabled first, so a second press can't start another close.
		m_collectButton.enabled = false;
		m_ScreenButton.enabled = false;

		m_screen.Close(() =>
		{
			// Only reported when the player changed the box; for example, isMinimized false with
			// the box checked calls onMinimizedValueChanged(true).
			if (isMinimized != m_IsChecked && onMinimizedValueChanged != null)
			{
				onMinimizedValueChanged (m_IsChecked);
			}

			// Called without a null check, so Construct needs a non-null callback.
			onCloseCallback ();

			if (onCloseScreen != null)
			{
				onCloseScreen ();
			}
		});
	}

	//! change check state and update UI for it.
	private void changeCheckState(bool isChecked)
	{
		// Enabling and showing the matching box while hiding the other leaves one box clickable.
		m_IsChecked = isChecked;

		// update check box UI
		// hide/show check state
		m_CheckedBox.enabled = isChecked;
		m_CheckedBox.gameObject.SetActive(isChecked);

		// hide/show unchecked state
		m_UnCheckedBox.enabled = !isChecked;
		m_UnCheckedBox.gameObject.SetActive(!isChecked);
	}

}
}
