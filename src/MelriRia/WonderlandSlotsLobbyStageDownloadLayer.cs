/*
 * Progress overlay for a stage download. StartDownloadSequence shows it at 0, SetProgress drives a
 * shader value and a percentage label, and FinishDownloadSequence hides it.
 */
using UnityEngine;

namespace MelriRia
{
  public class WonderlandSlotsLobbyStageDownloadLayer : MonoBehaviour
  {
    private const string FADEOUT_STRING = "_FadeOut";
    [SerializeField]
    private GameObject progressObject;
    [SerializeField]
    private Renderer progressBarRenderer;

    private Material progressMaterial;
    private ITextComponent downloadText;

    private bool isDownloading;
    
    public void StartDownloadSequence()
    {
      this.gameObject.SetActive(true);
      progressObject.SetActive(true);
      isDownloading = true;
      SetProgress(0);
    }

    public void FinishDownloadSequence()
    {
      runExitAnimation();
    }

    /// <summary>
    /// Acts while a download is active or when progress is positive. The material and label are
    /// found on first use, and Renderer.material gives this renderer its own material instance.
    /// </summary>
    public void SetProgress(float progress)
    {
      // Do nothing if progress is not valid
      if(isDownloading || progress > 0)
      {
        if(progressMaterial == null)
        {
          progressMaterial = progressBarRenderer.material;
        }

        if(downloadText == null)
        {
          downloadText = ((ITextComponent)this.GetComponentsInChildren(typeof(ITextComponent), true)[0]);
        }

        progressMaterial.SetFloat(FADEOUT_STRING, progress);
        // For progress 0.456, (int)45.6 is 45, so the label reads "45" followed by a size-tagged
        // percent sign.
        downloadText.text = ((int)(progress*100)).ToString() + "<size=200>%</size>";
      }
    }

    private void runExitAnimation()
    {
      isDownloading = false;
      this.gameObject.SetActive(false);
    }
  }  
}
