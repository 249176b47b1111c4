/*
 * Each frame, sets the attached tk2dSprite to a gray whose three channels all equal local scale x;
 * a scale x of 0.5 gives mid gray.
 */
using UnityEngine;

public class FortuneFrenzyBillColorAdjust : MonoBehaviour 
{
    tk2dSprite m_Sprite;

	void Awake () 
	{
        m_Sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        m_Sprite.color = new Color(transform.localScale.x, transform.localScale.x, transform.localScale.x);
	}
}
