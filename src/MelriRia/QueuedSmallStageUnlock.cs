using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	/// <summary>
	/// Queued small stage unlock is a small stage unlock that plans ahead if multiple pending machines are available for unlocking.
	/// It runs as a queue. Each machine it unlocks leads to the unlock display and unlock action for the next pending 
	/// machine. When there are no pending machines left the screen is dismissed.
	/// </summary>
	public class QueuedSmallStageUnlock : SmallStageUnlock
	{
		[SerializeField]
		AbstractQueuedSmallStageUnlockDisplay m_QueuedSmallStageUnlockDisplayPrefab;

		AbstractQueuedSmallStageUnlockDisplay m_ActiveDisplay;

		/// <summary>
		/// FIFO order: machines unlock in the order they were added, and each addMachineUnlock call
		/// appends to any still pending.
		/// </summary>
		Queue<string> m_PendingMachineUnlocks = new Queue<string>();

		public override void addMachineUnlock (string[] machines)
		{
			foreach (string machine in machines)
			{
				m_PendingMachineUnlocks.Enqueue (machine);
			}
		}

		public override void Construct (Player player, Action<string, IStageUnlock> onWillChangeStage)
		{
			base.Construct (player, onWillChangeStage);
		}

		public override void displayScreen ()
		{
			showNextUnlock();
		}

		/// <summary>
		/// Does nothing on an empty queue, so displayScreen with no pending machines shows no
		/// display and never raises onCloseEvent.
		/// </summary>
		void showNextUnlock()
		{
			if (m_PendingMachineUnlocks.Count > 0)
			{
				string machine = m_PendingMachineUnlocks.Dequeue();
				// One display per machine; the reference is replaced each time, so the download
				// callbacks only reach the display of the current machine.
				m_ActiveDisplay = Instantiate (m_QueuedSmallStageUnlockDisplayPrefab);
				m_ActiveDisplay.transform.parent = transform;
				m_ActiveDisplay.Init (machine,
				                      () => startOpenStageRequest (machine),
				                      () => openStage (machine),
				                      onDisplayClose);
				// Each display gets its own handler, so the minimized state is written by
				// whichever display is active.
				m_ActiveDisplay.onMinimizedValueChanged += (isMinimized) => player.minimizeStageUnlockScreen = isMinimized;
			}
		}

		void onDisplayClose()
		{
			// if we have more unlocks continue, otherwise let the screen be destroyed
			if (m_PendingMachineUnlocks.Count > 0)
			{
				showNextUnlock();
			}
			else
			{
				// Only the last display closing destroys this screen; closing any earlier one
				// shows the next machine instead.
				Destroy(gameObject);
				if(onCloseEvent != null)
				{
					onCloseEvent();
				}
			}
		}

		override protected bool shouldOpenStageAfterDownload (AssetBundleManager.DownloadCompletionInfo downloadInfo)
		{
			// We don't want to start the stage yet, we need to complete all the unlocks first
			return false;
		}

		protected override void onStageDownloadStarted (string stageName)
		{
			// Download events can arrive before the first display exists or after it is replaced;
			// events for other machines are dropped.
			if (m_ActiveDisplay == null)
				return;
			
			if (m_ActiveDisplay.machine == stageName)
				m_ActiveDisplay.onStageDownloadStarted ();
		}

		protected override void onDownloadProgressChange (string stageName, float progress)
		{
			if (m_ActiveDisplay == null)
				return;
			
			if (m_ActiveDisplay.machine == stageName)
				m_ActiveDisplay.onDownloadProgressChange (progress);
		}

		/// <summary>
		/// Success and failure are both routed only to the display whose machine matches the
		/// finished stage.
		/// </summary>
		protected override void onDownloadCompleted (string stageName, bool downloadSucceeded, string downloadInfo)
		{
			if (m_ActiveDisplay == null)
				return;
			
			if (downloadSucceeded)
			{
				if (m_ActiveDisplay.machine == stageName)
					m_ActiveDisplay.onDownloadCompleted ();	
			}
			else
			{
				if (m_ActiveDisplay.machine == stageName)
					m_ActiveDisplay.onDownloadFailed ();
			}
		}

		public override void disableButtons ()
		{
			if (m_ActiveDisplay != null)
			{
				m_ActiveDisplay.disableButtons();
			}
		}

		public override void enableButtons()
		{
			if (m_ActiveDisplay != null)
			{
				m_ActiveDisplay.enableButtons();
			}
		}
	}
}
