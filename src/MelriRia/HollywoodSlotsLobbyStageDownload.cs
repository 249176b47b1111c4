/*
 * Runs the download overlay on a lobby stage button. StartDownloadSequence resets the overlay,
 * shows its group, fades the mask in and sets the progress to 0. SetProgress then updates a
 * percentage label and the clipped progress bar. FinishDownloadSequence scales and fades the bar
 * and mask out, then hides the group.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class HollywoodSlotsLobbyStageDownload : MonoBehaviour
    {
        public GameObject _stageDownloadGroup;
        public GameObject _downloadingTextObject;
        public TextMeshPro _downloadingText;
        public tk2dClippedSprite _downloadProgressSprite;
        public tk2dSprite _downloadMask;
        private float startAndEndTweenDuration = 0.3f;
        void Awake()
        {
                     
        }

        private void RunTextFadeAnimation()
        {
            // Builds an endless loop that tweens the label to grey and back to white, one second
            // each way with sine easing. Iterations of -1 keep the chain repeating.
            var to = new Color(0.5f, 0.5f, 0.5f, 1f);
            var tweenConfig = new GoTweenConfig();
            var cp = new ColorTweenProperty("color", to);
            tweenConfig.addTweenProperty(cp);
            tweenConfig.setEaseType(GoEaseType.SineInOut);
            var fadeOutTween = new GoTween(_downloadingText.gameObject, 1f, tweenConfig, t =>
            {
                
            });

            to = new Color(1f, 1f, 1f, 1f);
            var tweenConfig2 = new GoTweenConfig();
            var cp2 = new ColorTweenProperty("color", to);
            tweenConfig2.addTweenProperty(cp2);
            tweenConfig2.setEaseType(GoEaseType.SineInOut);
            var fadeInTween = new GoTween(_downloadingText.gameObject, 1f, tweenConfig2, t =>
            {

            });

            var tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            tweenChain.append(fadeOutTween);
            tweenChain.append(fadeInTween);
            tweenChain.play();
        }

        private void runExitAnimation()
        {
            // Both the progress sprite and the mask share one config that tweens them to
            // transparent white over 0.3 s, while the bar scales to 2 at the same time.
            var maskColor = new Color(1f, 1f, 1f, 0f);
            var tweenFlow = new GoTweenFlow();
            var fadeInAnimationConfig = new GoTweenConfig()
                .addTweenProperty(new ColorTweenProperty("color", maskColor))
                .setEaseType(GoEaseType.ExpoOut);


            var fadeInAnimation = new GoTween(_downloadProgressSprite, startAndEndTweenDuration, fadeInAnimationConfig, t =>
            {
                
            });
            
            var fadeInAnimation2 = new GoTween(_downloadMask, startAndEndTweenDuration, fadeInAnimationConfig, t =>
            {

            });
            tweenFlow.insert(0, _downloadProgressSprite.gameObject.transform.scaleTo(startAndEndTweenDuration, 2f));
            tweenFlow.insert(0, fadeInAnimation);
            tweenFlow.insert(0, fadeInAnimation2);

            // The group is hidden only after the fade, so the exit animation stays visible while
            // it plays.
            tweenFlow.setOnCompleteHandler(tween =>
            {
                SetVisibility(false);
            });

            tweenFlow.play();
        }
        #region Set up functions


        private void SetVisibility(bool show)
        {
            if (_stageDownloadGroup != null)
            {
                _stageDownloadGroup.SetActive (show);
            }
        }
        #endregion

        #region Call sequences function

        public void StartDownloadSequence()
        {
            var hiddenColor = new Color(1f, 1f, 1f, 1f);
            // The mask is reset to transparent, and the bar to opaque at scale 1. This undoes a
            // previous exit animation before the 0.3 s fade brings the mask's alpha up to 1.
            _downloadMask.color = new Color(1f, 1f, 1f, 0f);
            _downloadProgressSprite.color = new Color(1f, 1f, 1f, 1f);
            _downloadProgressSprite.gameObject.transform.localScale = Vector3.one;
            var tweenConfig = new GoTweenConfig()
                .addTweenProperty(new ColorTweenProperty("color", hiddenColor))
                .setEaseType(GoEaseType.ExpoOut);


            var fadeInAnimation = new GoTween(_downloadMask, startAndEndTweenDuration, tweenConfig, t =>
            {

            });
           
            Go.addTween(fadeInAnimation);
            
            
            SetVisibility(true);

            SetProgress(0f);
        }

        public void FinishDownloadSequence()
        {
            runExitAnimation();
        }

        #endregion Call sequences function

        public void SetProgress(float progress)
        {
            // The label truncates rather than rounds, and it is not clamped: 0.456 shows "45%" and
            // 1.2 shows "120%".
            _downloadingText.text = ((int)(progress * 100f)).ToString() + "%";

            // The clip width is clamped to 0–1, so 1.2 fills the bar exactly and a negative value
            // empties it.
            float value = Mathf.Clamp(progress, 0f, 1f);
            Rect temp = _downloadProgressSprite.ClipRect;
            temp.width = value;
            temp.height = 1f;
            _downloadProgressSprite.ClipRect = temp;
        }
    }
}
