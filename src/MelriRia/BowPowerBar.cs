/*
 * Classifies the needle's current height against the configured colliders. It checks the red
 * collider first, then each yellow, green and dark green collider in array order, and returns
 * BLACK when none contains the needle. The first match wins, so overlapping zones resolve in that
 * order.
 */
using UnityEngine;

namespace MelriRia
{
    public class BowPowerBar : MonoBehaviour
    {
        public Transform powerBarNiddle; //position of the power bar's needle
        public BoxCollider redArea;
        public BoxCollider[] yellowArea;
        public BoxCollider[] greenArea;
        public BoxCollider[] darkGreenArea;

        public BowAndArrowBonus.HitArea Evaluate()
        {
            if (isInArea(powerBarNiddle.position, redArea))
                return BowAndArrowBonus.HitArea.RED;

            foreach (BoxCollider yellow in yellowArea)
                if (isInArea(powerBarNiddle.position, yellow))
                    return BowAndArrowBonus.HitArea.YELLOW;

            foreach (BoxCollider green in greenArea)
                if (isInArea(powerBarNiddle.position, green))
                    return BowAndArrowBonus.HitArea.GREEN;

            foreach (BoxCollider darkGreen in darkGreenArea)
                if (isInArea(powerBarNiddle.position, darkGreen))
                    return BowAndArrowBonus.HitArea.DARK_GREEN;

            return BowAndArrowBonus.HitArea.BLACK;
        }

        /// <summary>
        /// Only world-space y is compared, inclusive at both edges, and x and z are ignored. A
        /// collider with bounds center y 2 and extent 0.5 contains heights 1.5 through 2.5.
        /// </summary>
        private bool isInArea(Vector3 position, BoxCollider boxCollider)
        {
            if (position.y >= boxCollider.bounds.center.y - boxCollider.bounds.extents.y && 
                position.y <= boxCollider.bounds.center.y + boxCollider.bounds.extents.y)
                return true;

            return false;
        }
    }
}
