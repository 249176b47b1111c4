using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the small screens that pop up in the casino lobby
/// </summary>
public class MinimizedScreenManager
{
	/// <summary>
	/// Lazily created on first access and never replaced except by this getter; not guarded for
	/// threads.
	/// </summary>
	private static MinimizedScreenManager m_SharedManager;
	/// <summary>
	/// Gets the shared manager.
	/// </summary>
	/// <value>The shared manager.</value>
	public static MinimizedScreenManager SharedManager
	{
		get
		{
			if (m_SharedManager == null)
			{
				m_SharedManager = new MinimizedScreenManager();
			}

			return m_SharedManager;
		}
	}
	/// <summary>
	/// The queue for the notifications
	/// </summary>
	private Queue<AbstractMinimizedScreen> m_PendingScreens;

	/// <summary>
	/// Is this screen ready to displayed
	/// </summary>
	private bool m_IsReadyToDisplay = true;

	private AbstractMinimizedScreen m_ActiveSmallNotification;

	/// <summary>
	/// Gets the active small notification
	/// </summary>
	public AbstractMinimizedScreen ActiveSmallNotification
	{
		get { return m_ActiveSmallNotification; }
	}

	public MinimizedScreenManager()
	{
		m_PendingScreens = new Queue<AbstractMinimizedScreen>();
	}

	/// <summary>
	/// Push new screen, immedietly displays screen if nothing is pending, otherwise
	/// ShowNextMinimizedScreen is called when the screen is closed by the player
	/// </summary>
	/// <param name="screen">Screen.</param>
	public void PushScreen(AbstractMinimizedScreen screen)
	{
		m_PendingScreens.Enqueue(screen);
		// Each screen's close frees the slot and advances the queue, so screens show strictly one
		// at a time in push order.
		screen.onCloseEvent += () =>
        {
			m_IsReadyToDisplay = true;

            ShowNextMinimizedScreen();
        };

		// Shows the pushed screen at once only when nothing is active and it is first in the
		// queue.
		ShowNextMinimizedScreen();
    }

	/// <summary>
	/// Displays the next minimized screen.
	/// </summary>
	private void ShowNextMinimizedScreen ()
	{
        if (m_PendingScreens.Count > 0 && m_IsReadyToDisplay)
        {
			var notifToDisplay = m_PendingScreens.Dequeue();
			// The ready flag is cleared only after displayScreen returns; a close raised from
			// within displayScreen would set it true and then this line would block the queue.
			notifToDisplay.displayScreen ();
			m_IsReadyToDisplay = false;
			m_ActiveSmallNotification = notifToDisplay;
		}
	}

	public void enableButtons ()
	{
		if (m_ActiveSmallNotification != null)
		{
			m_ActiveSmallNotification.enableButtons ();
		}
	}

	public void disableButtons()
	{
		if (m_ActiveSmallNotification != null)
		{
			m_ActiveSmallNotification.disableButtons ();
		}
	}

	public void OnMachineDisable()
	{
		Reset ();
	}

	/// <summary>
	/// Drops pending screens without calling them; a later close from the dropped active screen
	/// just sets ready and shows the next one.
	/// </summary>
	private void Reset ()
	{
		m_PendingScreens.Clear ();
		m_IsReadyToDisplay = true;
		m_ActiveSmallNotification = null;
	}
}
