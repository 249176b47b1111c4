using System;

namespace MelriRia
{
	/// <summary>
	/// One small "machine unlocked" panel shown by QueuedSmallStageUnlock, one machine at a time: Init gives it
	/// the machine and its download, play and close actions; the queue reports the download's course to it.
	/// </summary>
	public abstract class AbstractQueuedSmallStageUnlockDisplay : AbstractMinimizedScreen
	{
		public Action<bool> onMinimizedValueChanged;

		public abstract string machine { get; }

		public abstract void Init(string machine, Action stageDownload, Action stagePlay, Action onClose);

		public abstract void onStageDownloadStarted();

		public abstract void onDownloadProgressChange(float progress);

		public abstract void onDownloadCompleted();

		public abstract void onDownloadFailed();
	}
}
