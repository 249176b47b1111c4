/*
 * Drives a small stage-unlock popup for one machine. Init stores the machine name and the
 * download, play and close callbacks, and it has to run before Start, which reads the name for the
 * sprite. Start then slides the container in and starts a 5-second timer. The download button
 * calls the stored download action, and the host reports back through the download started,
 * progress, completed and failed methods, which switch between the download button, the progress
 * bar and the play button. disableButtons closes the popup once the timer has run and no download
 * is in progress, and otherwise it greys the play button.
 */
using System;
using MelriRia;
using UnityEngine;

/// <summary>
/// Handles the visual presentation of the small messages that pop up
/// </summary>
public sealed class HollywoodSmallStageUnlockScreen : AbstractQueuedSmallStageUnlockDisplay
{
	#region Inspector Variables
	[SerializeField]
	private GameObject m_Container;
	[SerializeField]
	private tk2dUIItem m_PlayBtn;
	[SerializeField]
	private tk2dUIItem m_CloseBtn;
	[SerializeField]
	private tk2dUIItem m_DownloadBtn;
	[SerializeField]
	private tk2dUIItem m_MaximizeButton;
	[SerializeField]
	private GameObject m_DownloadProgressContainer;
	[SerializeField]
	private tk2dClippedSprite m_DownloadProgressFill;
	[SerializeField]
	private tk2dSprite m_MachineSprite;
	[SerializeField]
	private GameObject m_DownloadTextObject;
	/// <summary>
	/// Not serialized; it is looked up from m_DownloadTextObject in Awake, so it is null until
	/// Awake has run.
	/// </summary>
	private ITextComponent m_DownloadText;
	[SerializeField]
	private AudioClip m_EnterSound;
	[SerializeField]
	private AudioClip m_DownloadCompleteSound;
	#endregion

	#region Class Variables
	[HideInInspector]
	public override string machine { get { return m_Machine; } }

	private string m_Machine;
	/// <summary>
	/// Set true 5 seconds after Start, and again 5 seconds after a completed download; together
	/// with m_InDownload it decides whether disableButtons closes the popup or greys the play
	/// button.
	/// </summary>
	private bool m_CloseTimerIsDone;
	private bool m_InDownload;
	private Action m_StageDownload;
	private Action m_StagePlay;
	private Action m_OnClose;
	#endregion

	#region Unity Functions
	private void Awake ()
	{
		// Starts in the pre-download layout, with only the download button visible.
		m_DownloadProgressContainer.SetActive (false);
		m_PlayBtn.gameObject.SetActive (false);
		m_DownloadBtn.gameObject.SetActive (true);
		m_PlayBtn.OnClick += onPlayClick;
		m_DownloadBtn.OnClick += onDownloadClick;
		m_DownloadText = m_DownloadTextObject.GetComponent<ITextComponent> ();
		m_MaximizeButton.OnClick += onMaximize;
	}

	private void Start ()
	{
		m_MachineSprite.SetSprite (machine);

		// Go.from tweens from 150 units above the current local position back to it, so the popup
		// drops in over 0.3 seconds.
		Go.from (m_Container.transform, 0.3f,
			new GoTweenConfig ()
			.setEaseType (GoEaseType.SineOut)
			.localPosition (Vector3.up * 150f, true));


		if (m_EnterSound != null)
		{
			SoundManager.sharedManager ().playEffect (m_EnterSound);
		}

		StartCoroutine (Tools.waitRoutine (5f, () => 
		{
			m_CloseTimerIsDone = true;
		}));
	}
	#endregion

	#region AbstractQueuedSmallStageUnlockDisplay Functions
	public override void Init (string machine, Action stageDownload, Action stagePlay, Action onClose)
	{
		this.m_Machine = machine;
		this.m_StageDownload = stageDownload;
		this.m_StagePlay = stagePlay;
		this.m_OnClose = onClose;
	}
	#endregion

	/// <summary>
	/// Slides the container 150 units up over 0.3 seconds, and only when that tween completes are
	/// m_OnClose invoked and the object destroyed.
	/// </summary>
	private void close ()
	{
		// turn buttons off so that the can't call multiple on complete events
		m_PlayBtn.enabled = false;
		m_DownloadBtn.enabled = false;

		Go.to (m_Container.transform, 0.3f, 
			new GoTweenConfig ()
			.localPosition (Vector3.up * 150f, true)
			.setEaseType (GoEaseType.SineIn)
			.onComplete (_t =>
			{
				m_OnClose ();
				Destroy (gameObject);
			}));
	}

	private void onPlayClick ()
	{
		m_StagePlay ();
	}

	private void onDownloadClick ()
	{
		m_StageDownload ();
	}

	/// <summary>
	/// Called when the stage download starts, sets up the progress download container and turns off the buttons
	/// </summary>
	public override void onStageDownloadStarted ()
	{
		m_DownloadProgressContainer.SetActive (true);
		m_PlayBtn.gameObject.SetActive(false);
		m_DownloadBtn.gameObject.SetActive (false);
		// An x of 0 clips the fill to zero width; onDownloadProgressChange widens it as progress
		// arrives.
		m_DownloadProgressFill.clipTopRight = new Vector2 (0.0f, 1.0f);
		m_DownloadText.text = "0%";
		m_InDownload = true;
	}

	/// <summary>
	/// Updates the progress overlay
	/// </summary>
	public override void onDownloadProgressChange (float progress)
	{
		m_DownloadProgressFill.clipTopRight = new Vector2 (progress, 1f);
		// Progress is a 0–1 fraction and the int cast truncates, so 0.456 shows as 45%.
		m_DownloadText.text = ((int)(progress * 100f)).ToString () + "%";
	}
	
	/// <summary>
	/// Enable the buttons, makes them full color
	/// </summary>
	public override void enableButtons ()
	{
		m_PlayBtn.GetComponent<tk2dSprite> ().color = Color.white;
		m_PlayBtn.enabled = true;
	}

	/// <summary>
	/// Disable the buttons, makes them gray
	/// </summary>
	public override void disableButtons ()
	{
		// If the timer has run and no download is active, the popup closes; during a download or
		// in the first 5 seconds it only greys and disables play.
		if (m_CloseTimerIsDone && !m_InDownload)
		{
			close ();
		}
		else
		{
			m_PlayBtn.GetComponent<tk2dSprite> ().color = Color.gray;
			m_PlayBtn.enabled = false;
		}
	}

	public override void onDownloadFailed ()
	{
		// Resets to the pre-download layout, then closes whatever the timer state.
		m_InDownload = false;
		m_DownloadBtn.gameObject.SetActive (true);
		m_DownloadProgressContainer.SetActive(false);
		m_PlayBtn.gameObject.SetActive(false);
		close ();
	}

	public override void onDownloadCompleted ()
	{
		m_InDownload = false;
		// Restarts the 5-second wait so that a disableButtons call right after completion greys
		// the new play button instead of closing.
		m_CloseTimerIsDone = false;
		StartCoroutine (Tools.waitRoutine (5f, () => 
		{
			m_CloseTimerIsDone = true;
		}));

		SoundManager.sharedManager ().playEffect (m_DownloadCompleteSound);
		m_PlayBtn.gameObject.SetActive(true);
		m_DownloadBtn.gameObject.SetActive(false);
		m_DownloadProgressContainer.SetActive(false);
	}

	private void onMaximize()
	{
		// Disables itself against repeat clicks, reports false to any onMinimizedValueChanged
		// subscriber, then closes.
		m_MaximizeButton.enabled = false;

		if (onMinimizedValueChanged != null)
		{
			onMinimizedValueChanged(false);
		}

		close();
	}

	public override void displayScreen ()
	{
	}
}
