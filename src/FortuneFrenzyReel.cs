/*
 * Holds a reel's symbol lists and defines a symbol that fires Animator triggers for two win
 * events. A win event sets "line_win" or "special_win" on the mesh's Animator. A flag then blocks
 * further triggers until resetAnimationState runs, which is handed to Tools.waitRoutine with 0.5f.
 * The IAnimatedSymbol members unrelated to these two events are empty or return null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FortuneFrenzyReel : MonoBehaviour
{
	public List<FortuneFrenzySymbol> stripList = new List<FortuneFrenzySymbol>();
	public List<FortuneFrenzySymbol> symbolList = new List<FortuneFrenzySymbol>();

	void Awake ()
	{
	}

    public void place3DAnimatedSymbols()
    {
        for (int i = 0; i < symbolList.Count; i++)
        {
            Symbol symbol = stripList[i];
            MelriRia.SymbolDimensions dim = symbol.dimensions;
        }
    }
}


public sealed class FortuneFrenzySymbol : Symbol, MelriRia.IAnimatedSymbol
{
    [SerializeField]
    private GameObject symbolMesh;
    private Coroutine m_AnimationPlayWaitRoutine;
    private bool m_IsPlayingAnimation;
    private Animator m_Animator;

    public GameObject SymbolMesh
    {
        get { return symbolMesh; }
        set
        {
            symbolMesh = value;
            // Setting the mesh also caches its Animator; getAnimationForEvent looks it up itself when none is cached.
            m_Animator = symbolMesh.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// True only for ON_WINNING_LINE_DRAWING and ON_SPECIAL_WIN_DISPLAY, the same two events
    /// getAnimationForEvent acts on; reelIndex and soundShouldPlay are ignored.
    /// </summary>
    public bool hasAnimationForEvent(MelriRia.SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true)
    {
        return animationEvent == MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING || animationEvent == MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY;
    }
    public void addUnderlyingSymbol(Symbol symbol) { }
    public void setResourceRequestString(string resourceString) { }

    public IEnumerator getAnimationForEvent(MelriRia.SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
    {
        return null;
    }

    /// <summary>
    /// Starts the animation directly instead of returning a routine, so callers always get null and
    /// have nothing to yield on.
    /// </summary>
    public IEnumerator getAnimationForEvent(MelriRia.SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true)
    {
        if (animationEvent == MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING ||
            animationEvent == MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)
        {
            // While the flag is set, repeated win events are ignored, so overlapping line draws
            // fire one trigger per window.
            if (!m_IsPlayingAnimation)
            {
                m_IsPlayingAnimation = true;
                if (m_Animator == null)
                {
                    // Falls back to the mesh's Animator when the SymbolMesh setter was never used,
                    // for example when symbolMesh was only assigned in the inspector.
                    m_Animator = symbolMesh.GetComponent<Animator>();
                }
                if (animationEvent == MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING)
                {
                    m_Animator.SetTrigger("line_win");
                }
                else
                {
                    m_Animator.SetTrigger("special_win");
                }

                if (m_AnimationPlayWaitRoutine != null)
                {
                    StopCoroutine(m_AnimationPlayWaitRoutine);
                }

                m_AnimationPlayWaitRoutine = StartCoroutine(MelriRia.Tools.waitRoutine(0.5f, resetAnimationState));
            }
        }

        return null;
    }

    private void resetAnimationState()
    {
        m_IsPlayingAnimation = false;
    }

    public List<Symbol> underlyingSymbols { get { return null; } }
    public GameObject AnimationGameObject { get { return null; } set { } }
    public System.Action<MelriRia.IAnimatedSymbol> onAnimatedSymbolSplit { get { return null; } set { } }
}
