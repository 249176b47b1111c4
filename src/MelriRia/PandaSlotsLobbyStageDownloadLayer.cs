using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The download layer over a Panda lobby machine button: a bar clipped to the progress and the percent.
	/// </summary>
	public class PandaSlotsLobbyStageDownloadLayer : MonoBehaviour
	{
		[SerializeField] private tk2dClippedSprite progressBar;
		[SerializeField] private GameObject progressTextObject;

		private bool isDownloading;

		public void StartDownloadSequence()
		{
			gameObject.SetActive(true);
			isDownloading = true;
			SetProgress(0);
		}

		public void FinishDownloadSequence()
		{
			isDownloading = false;
			gameObject.SetActive(false);
		}

		public void SetProgress(float progress)
		{
			if (!isDownloading && progress <= 0)
			{
				return;
			}
			Rect clipRect = progressBar.ClipRect;
			clipRect.width = Mathf.Clamp01(progress);
			progressBar.ClipRect = clipRect;
			progressTextObject.GetComponent<ITextComponent>().text = ((int)(progress * 100)) + "%";
		}
	}
}
