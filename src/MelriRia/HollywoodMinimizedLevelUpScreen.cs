/*
 * Shows a small level-up banner queued through MinimizedScreenManager. displayScreen activates it,
 * hooks the maximize button and fills the level and coin text from Construct. From Awake, a close
 * is attempted after m_StayDuration, but close only acts once canClose turns true after one
 * second. Maximize and disableButtons also go through close. Closing runs Screen.Close, then
 * onCloseScreen and onCloseEvent; the manager's onCloseEvent handler shows the next queued screen.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System;
using MelriRia;

namespace MelriRia
{
[RequireComponent (typeof (Screen))]
public class HollywoodMinimizedLevelUpScreen : AbstractMinimizedScreen
{
    #region Inspector Variables
    [SerializeField]
    private tk2dUIItem m_MaximizeButton;

    [SerializeField]
    private float m_StayDuration = 3.0f;
    #endregion

    #region Class Variables
    private Screen m_screen;
    private int m_NewMaxBet;
    [SerializeField]
    private TextMeshPro m_NewLevelText;
    [SerializeField]
    private TextMeshPro m_CoinsText;
    private bool m_IsChecked;
    private int newLevel;
    private long bonusAmount;
    private Coroutine waitCoroutine;
    private bool canClose;
    private bool closeCalled;
    #endregion

    public Action<bool> onMinimizedValueChanged;
    public Action onCloseScreen;

    private void Awake()
    {
        m_screen = gameObject.GetComponent<Screen>();
        // With the default 3-second stay, this fires after canClose became true at 1 second and
        // closes; a stay of 1 second or less finds canClose still false, which the second timer
        // covers.
        StartCoroutine(Tools.waitRoutine(m_StayDuration, () =>
        {
            close();
        }));

        StartCoroutine(Tools.waitRoutine(1.0f, () =>
            {
                canClose = true;
                // Closes when the 1s lock ends only if the stay duration has already passed.
                if (m_StayDuration <= 1.0f)
                {
                    close();
                }
            }));
    }

    IEnumerator waitRoutine()
    {
        yield return new WaitForSeconds(1);
        canClose = true;
    }

    /// <summary>
    /// Calls before canClose are dropped, not deferred: a maximize in the first second disables the
    /// button and reports false, but the banner stays until the stay timer.
    /// </summary>
    private void close()
    {
        if (canClose)
        {
            m_screen.Close(() =>
            {
                onClose();
            });
        }
    }

    #region Init Functions
    public void Construct(int newLevel, long bonusAmount)
    {
        this.newLevel = newLevel;
        this.bonusAmount = bonusAmount;
    }
    #endregion

    private void onClose()
    {
        if (onCloseScreen != null)
        {
            onCloseScreen();
        }

        // MinimizedScreenManager subscribes here to mark itself ready and display the next queued
        // screen.
        if (onCloseEvent != null)
        {
            onCloseEvent();
        }
    }

    private void onMaximize()
    {
        m_MaximizeButton.enabled = false;

        if (onMinimizedValueChanged != null)
        {
            onMinimizedValueChanged(false);
        }

        close();
    }

    public override void disableButtons()
    {
        // MinimizedScreenManager forwards disableButtons to its active screen, so here it closes
        // the banner, subject to the one-second lock.
        close();
    }

    public override void enableButtons()
    {
    }

    public override void displayScreen()
    {
        gameObject.SetActive(true);
        // The maximize handler is hooked only once the banner is displayed.
        m_MaximizeButton.OnClick += onMaximize;

        if (LevelComponent.hasBetUnlock(newLevel))
        {
            m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
        }

        m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
        m_NewLevelText.text = newLevel.ToString();
    }
}
}
