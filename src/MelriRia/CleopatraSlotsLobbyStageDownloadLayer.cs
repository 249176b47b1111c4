/*
 * Progress overlay on a machine button. StartDownloadSequence activates it and resets progress to
 * zero. SetProgress writes the fraction into the bar material's _FadeOut value and a whole-percent
 * label. FinishDownloadSequence hides it.
 */
using UnityEngine;
using MelriRia;
using Stores;

namespace MelriRia
{
	public class CleopatraSlotsLobbyStageDownloadLayer : MonoBehaviour 
	{
		[SerializeField] private GameObject progressObject;
		[SerializeField] private Renderer progressBarRenderer;
		
		private Material progressMaterial;
		private ITextComponent downloadText;
		private bool isDownloading = false;
		
		private const string FADEOUT_STRING = "_FadeOut";

		public void StartDownloadSequence()
		{
			gameObject.SetActive(true);
			
			progressObject.SetActive(true);
			
			isDownloading = true;
			
			SetProgress(0);
		}
		
		public void FinishDownloadSequence()
		{
			runExitAnimation();
		}

		public void SetProgress(float progress)
		{
		    // Updates run while a download is active or whenever progress is positive; 0.456 shows
		    // "45%" because the int cast truncates.
		    if (isDownloading || progress > 0)
		    {
		        if (progressMaterial == null)
				{
					progressMaterial = progressBarRenderer.material;
				}
				if(downloadText == null)
				downloadText = (ITextComponent) GetComponentsInChildren(typeof(ITextComponent),true)[0];
                progressMaterial.SetFloat(FADEOUT_STRING, progress);
				downloadText.text = ((int)(progress*100)).ToString() + "<size=200>%</size>";
			}
		}

		private void runExitAnimation()
		{
			isDownloading = false;
			gameObject.SetActive(false);
		}
	}
}
