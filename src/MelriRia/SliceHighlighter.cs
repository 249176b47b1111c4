/*
 * Fades a slice's _HighLightC alpha along highlightCurve. Highlight jumps to the curve's last key,
 * Dim lets the time run back down by real frame time, and Update writes the evaluated alpha every
 * frame.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(PropertyBlockHolder))]
    public class SliceHighlighter : MonoBehaviour 
    {
        public AnimationCurve highlightCurve;
        private PropertyBlockHolder materialBlock;
        private float maxTime;
        private bool isHighighted;
        private float time;

        private void Awake () 
	    {
	        materialBlock = GetComponent<PropertyBlockHolder>();
            // maxTime is the last key's time; keys at 0 and 1.5 would give 1.5 seconds to fade out
            // after Dim.
            maxTime = highlightCurve.keys[highlightCurve.length - 1].time;
	    }

        public void Highlight()
        {
            isHighighted = true;
            time = maxTime;
        }

        public void Dim()
        {
            isHighighted = false;
        }

        void Update () 
        {
            if (isHighighted)
            {
                time += Time.deltaTime;
            }
            else
            {
                time -= Time.deltaTime;
            }
            time = Mathf.Clamp(time, 0, maxTime);
            materialBlock.setColorProperty("_HighLightC",new Color(0, 0, 0, highlightCurve.Evaluate(time)));
        }
    }
}
