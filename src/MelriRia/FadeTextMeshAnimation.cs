/*
 * Once at Start, fades the TextMeshPro on this GameObject toward alphaToFadeTo over durationOfFade
 * seconds; Awake fetches the component first so Start can use it.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class FadeTextMeshAnimation : MonoBehaviour
    {
        public float alphaToFadeTo;
        public float durationOfFade;

        private TextMeshPro tm;

        private void Awake()
        {
            tm = GetComponent<TextMeshPro>();
        }

        private void Start()
        {
            GoTween fadeTween = GoKitExtensions.Fade(tm, durationOfFade, alphaToFadeTo);
            Go.addTween(fadeTween);
        }
    }
}
