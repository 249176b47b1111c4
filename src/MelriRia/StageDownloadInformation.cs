namespace MelriRia
{
	/// <summary>
	/// A lobby GUI's record of one stage's download: whether it runs and how far it got (0..1).
	/// </summary>
	public class StageDownloadInformation
	{
		public bool isDownloading;
		public float downloadProgress;
	}
}
