/*
 * Moves the catching box sideways under the pointer while the primary mouse button is held,
 * keeping its X between two bound objects. getXStepPrediction keeps the last ten pointer X
 * readings in a list shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBoxController : MonoBehaviour
{
    public GameObject leftBound;
    public GameObject rightBound;
    private tk2dSprite mySprite;
    private static List<float> xPositions = new List<float>();

    private void Start()
    {
        mySprite = gameObject.GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// Returns 0 until ten readings are buffered, or if the nine steps between them change
    /// direction; otherwise it returns the most recent step. A step of 0 counts as not increasing.
    /// </summary>
    private float getXStepPrediction(float mouseReadX)
    {
        if (xPositions.Count < 10)
        {
            xPositions.Add(mouseReadX);
            return 0;
        }

        xPositions.Add(mouseReadX);
        xPositions.RemoveAt(0);

        List<float> stepsDiff = new List<float>();

        bool increasingVelocity = (xPositions[1] - xPositions[0]) > 0 ? true : false;

        for (int i = 0; i < xPositions.Count - 1; i++)
        {
            bool increasing = (xPositions[i + 1] - xPositions[i]) > 0 ? true : false;
            if ((increasingVelocity && increasing) || (!increasingVelocity && !increasing))
            {
                stepsDiff.Add(xPositions[i + 1] - xPositions[i]);
            }
            else
            {
                return 0;
            }
        }

        float sum = 0;

        foreach (float f in stepsDiff)
        {
            sum += f;
        }

        return stepsDiff[stepsDiff.Count - 1];
    }

    /// <summary>
    /// Y and Z are kept. Past the right bound, X snaps to the right bound; for example, bounds -5
    /// and 5 with the pointer at 7 give X 5.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (rightBound.transform.position.x > mousePosition.x)
            {
                if (mousePosition.x > leftBound.transform.position.x)
                {
                    gameObject.transform.position = new Vector3(mousePosition.x, transform.position.y, transform.position.z);
                }
                else
                {
                    gameObject.transform.position = new Vector3(leftBound.transform.position.x, transform.position.y, transform.position.z);
                }
            }
            else
            {
                gameObject.transform.position = new Vector3(mousePosition.x > leftBound.transform.position.x ? rightBound.transform.position.x : leftBound.transform.position.x, transform.position.y, transform.position.z);
            }
        }
    }
}
