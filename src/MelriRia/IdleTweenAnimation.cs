/*
 * Rocks this object about its Z axis without end: a flow places three half-second local-rotation
 * tweens on one timeline, and its config repeats the flow forever in ping-pong order.
 */
using UnityEngine;

namespace MelriRia
{
    public class IdleTweenAnimation : MonoBehaviour
    {
        private void Start()
        {
            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            // An iterations value of -1 makes the flow repeat with no final iteration.
            config.iterations = -1;
            config.loopType = GoLoopType.PingPong;
            GoTweenFlow flow = new GoTweenFlow(config);

            GoTween rotateLeft = GoKitTweenExtensions.localRotationTo(transform, 0.5f, new Vector3(0, 0, 45), true);
            GoTween rotateRight = GoKitTweenExtensions.localRotationTo(transform, 0.5f, new Vector3(0, 0, -45), true);
            GoTween rotateBack = GoKitTweenExtensions.localRotationTo(transform, 0.5f, new Vector3(0, 0, 0), true);

            // The first argument is the start time within the flow: left runs from 0 to 0.5, back
            // from 0.6 to 1.1, and right from 1.5 to 2.0, with short pauses between them.
            flow.insert(0, rotateLeft);
            flow.insert(0.6f, rotateBack);
            flow.insert(1.5f, rotateRight);
            flow.play();
        }
    }
}
