/*
 * Scrolls a material's vertical offset over time, so the renderer's texture keeps moving in a
 * repeating loop.
 */
using UnityEngine;
 
public class TreeIllusionBgAnimationControl : MonoBehaviour {
	
	private Renderer m_Renderer;

    private const string _ScrollX = "_ScrollX" ;
	private const string _ScrollY = "_ScrollY" ;
	private const string _ScrollZoom = "_ScrollZoom" ;
	public float speedMult = 1f;
	public float animationTime = 6f;

	void Start() {
        m_Renderer = GetComponent<Renderer> ();
	}

	void Update() {
        // With default values the negative time modulo 6 stays in (-6, 0], so the offset runs from
        // 4 down toward -2 and then wraps; at time 7 it is -1 + 4 = 3.
        m_Renderer.material.SetFloat(_ScrollY, -(Time.time * speedMult) % animationTime + 4);
    }
}
