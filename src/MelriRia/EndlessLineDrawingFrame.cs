/*
 * Moves one or two particle-system objects endlessly around a rectangular frame. Start takes four
 * corners, either from the sprite's bounds extents or from framePositions, and builds two closed
 * five-point loops over them. Each object gets its own repeating two-second GoKit path tween, and
 * OnDestroy kills the tweens on those transforms. The second loop runs the same way round but
 * starts two corners further along.
 */
using UnityEngine;

namespace MelriRia
{
    public class EndlessLineDrawingFrame : MonoBehaviour
    {
        public Vector3[] framePositions;
        public GameObject firstParticleSystem;
        public GameObject secondParticleSystem;

        public bool shouldUseGivenSpriteBounds;
        public tk2dSprite spriteToUseBoundsFrom;

        private GoTween tweenOne;
        private GoTween tweenTwo;

        // Use this for initialization
        void Start()
        {
            // Next calc the position.
            Vector2 topLeftPos;
            Vector2 topRightPos;
            Vector2 bottomRightPos;
            Vector2 bottomLeftPos;

            if (shouldUseGivenSpriteBounds)
            {
                // The corners are symmetric around the origin. For example, extents (3, 2) give
                // (-3, 2), (3, 2), (3, -2) and (-3, -2).
                topLeftPos = new Vector2(-spriteToUseBoundsFrom.GetBounds().extents.x, spriteToUseBoundsFrom.GetBounds().extents.y);
                topRightPos = new Vector2(spriteToUseBoundsFrom.GetBounds().extents.x, spriteToUseBoundsFrom.GetBounds().extents.y);
                bottomRightPos = new Vector2(spriteToUseBoundsFrom.GetBounds().extents.x, -spriteToUseBoundsFrom.GetBounds().extents.y);
                bottomLeftPos = new Vector2(-spriteToUseBoundsFrom.GetBounds().extents.x, -spriteToUseBoundsFrom.GetBounds().extents.y);
            }
            else
            {
                // framePositions needs at least four entries, taken as top-left, top-right,
                // bottom-right, bottom-left; storing them as Vector2 drops z.
                topLeftPos = framePositions[0];
                topRightPos = framePositions[1];
                bottomRightPos = framePositions[2];
                bottomLeftPos = framePositions[3];
            }

            // Repeating the start corner closes the loop. The Vector2 corners widen back to
            // Vector3 with z = 0.
            Vector3[] spriteOnePositions = { topLeftPos, topRightPos, bottomRightPos, bottomLeftPos, topLeftPos };
            Vector3[] spriteTwoPositions = { bottomRightPos, bottomLeftPos, topLeftPos, topRightPos, bottomRightPos };

            GoTweenConfig configOne = new GoTweenConfig();
            configOne.positionPath(new GoSpline(spriteOnePositions, true));
            // With -1 iterations the tween repeats without end, until OnDestroy kills it.
            configOne.iterations = -1;

            tweenOne = Go.to(firstParticleSystem.transform, 2f, configOne);
            Go.addTween(tweenOne);


            if (secondParticleSystem != null)
            {
                GoTweenConfig configTwo = new GoTweenConfig();
                configTwo.positionPath(new GoSpline(spriteTwoPositions, true));
                configTwo.iterations = -1;
                tweenTwo = Go.to(secondParticleSystem.transform, 2f, configTwo);
                Go.addTween(tweenTwo);
            }
        }

        void OnDestroy()
        {
            Go.killAllTweensWithTarget(firstParticleSystem.transform);
            if (secondParticleSystem != null)
            {
                Go.killAllTweensWithTarget(secondParticleSystem.transform);
            }
        }



    }
}
