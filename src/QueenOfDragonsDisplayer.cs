/*
 * Plays a reel-duplication side experience. mainRoutine looks for three trigger strings, starts
 * one showReelAnimation per matched source reel (index 0 to 2), and plays the duplication sound
 * once if any animation started. It waits on each coroutine before calling onWinEnd(0).
 * showReelAnimation spawns seven symbol sprites stacked over the source reel's first three
 * symbols, tweens them onto seven slots of reel index+3, and hands them to that reel as its
 * animated symbols. ChangeBackground and RestoreBackground start and stop the fire-rain particles,
 * which Awake stops at load.
 */
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;


/// <summary>
/// Handle the Queen of dragons game displayer
/// </summary>
public sealed class QueenOfDragonsDisplayer : EnforceReelStateDisplayer, IBackgroundChanger
{
    [SerializeField] private tk2dSprite m_SymbolSpritePrefab = null;
    [SerializeField] private Reel[] m_Reels = null;
    [SerializeField] private UnityEngine.AudioClip duplicationSound = null;
    [SerializeField] private ParticleSystem m_FireRainParticles = null;
    /// <summary>
    /// One slot for each source reel 0 to 2. Each slot is cleared once it has been awaited, so the
    /// next win starts empty.
    /// </summary>
    private Coroutine[] m_ActiveCoroutines = new Coroutine[3];

    private void Awake()
    {
        m_FireRainParticles.Stop();
    }

    public override void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
    {
        // The cast throws if the win is not an EnforceReelStateSideExperienceWin.
        StartCoroutine(mainRoutine((EnforceReelStateSideExperienceWin)win, onWinEnd));
    }

    private IEnumerator mainRoutine(EnforceReelStateSideExperienceWin win, System.Action<long> onWinEnd)
    {
        bool didPlayAnimation = false;

        // If a trigger appears twice, a second coroutine starts for that reel and overwrites the
        // slot, so only the later coroutine is awaited.
        foreach (ISideExperienceResultData resultData in win.resultSet.GetSideExperiencesResultData())
        {
            if (resultData.type == SideExperienceDataType.TRIGGER)
            {
                var trigger = ((TriggerResultData)resultData).trigger;
                if (trigger == "wild_on_reel_1")
                {
                    m_ActiveCoroutines[0] = StartCoroutine(showReelAnimation(win, 0));
                    didPlayAnimation = true;
                }
                if (trigger == "wild_on_reel_2")
                {
                    m_ActiveCoroutines[1] = StartCoroutine(showReelAnimation(win, 1));
                    didPlayAnimation = true;
                }
                if (trigger == "wild_on_reel_3")
                {
                    m_ActiveCoroutines[2] = StartCoroutine(showReelAnimation(win, 2));
                    didPlayAnimation = true;
                }
            }
        }
        // The sound plays once, however many reels matched.
        if (didPlayAnimation)
        {
            SoundManager.sharedManager().playEffectFromClip(duplicationSound);
        }

        // The coroutines already run concurrently, so waiting on them in turn takes about as long
        // as the longest one, roughly 1 s plus a frame.
        for (int i = 0; i < m_ActiveCoroutines.Length; i++)
        {
            if (m_ActiveCoroutines[i] != null)
            {
                yield return m_ActiveCoroutines[i];
                m_ActiveCoroutines[i] = null;
            }
        }

        // Reports 0 as the amount, on every path.
        onWinEnd(0);
    }
    private IEnumerator showReelAnimation(EnforceReelStateSideExperienceWin win, int index)
    {
        // None of the seven sprites is pooled; after the final loop, each is owned by the target
        // reel.
        List<tk2dSprite> sprites = new List<tk2dSprite>();
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        sprites.Add(UnityEngine.Object.Instantiate(m_SymbolSpritePrefab));
        // Sprites 0–1 sit over source symbol 0, sprites 2–4 over symbol 1 and sprites 5–6 over
        // symbol 2. Sprite k is offset by -0.02·(k+1) in z (for example, sprite 4 at -0.10),
        // giving a fixed overlap order.
        sprites[0].transform.position = m_Reels[index].symbolList[0].transform.position + Vector3.forward * -0.02f * 1;
        sprites[1].transform.position = m_Reels[index].symbolList[0].transform.position + Vector3.forward * -0.02f * 2;
        sprites[2].transform.position = m_Reels[index].symbolList[1].transform.position + Vector3.forward * -0.02f * 3;
        sprites[3].transform.position = m_Reels[index].symbolList[1].transform.position + Vector3.forward * -0.02f * 4;
        sprites[4].transform.position = m_Reels[index].symbolList[1].transform.position + Vector3.forward * -0.02f * 5;
        sprites[5].transform.position = m_Reels[index].symbolList[2].transform.position + Vector3.forward * -0.02f * 6;
        sprites[6].transform.position = m_Reels[index].symbolList[2].transform.position + Vector3.forward * -0.02f * 7;

        // Shows the stacked copies for 0.5 s before they spread out.
        yield return new WaitForSeconds(0.5f);

        // Each tween moves a sprite's x and y to a slot of reel index+3 over 0.5 s and keeps its
        // z. This needs at least six reels and at least seven symbols on the target reel.
        var tween1 = Go.to(sprites[0].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index+3].symbolList[0].transform.position.x, m_Reels[index + 3].symbolList[0].transform.position.y, sprites[0].transform.position.z)));
        var tween2 = Go.to(sprites[1].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[1].transform.position.x, m_Reels[index + 3].symbolList[1].transform.position.y, sprites[1].transform.position.z)));
        var tween3 = Go.to(sprites[2].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[2].transform.position.x, m_Reels[index + 3].symbolList[2].transform.position.y, sprites[2].transform.position.z)));
        var tween4 = Go.to(sprites[3].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[2].transform.position.x, m_Reels[index + 3].symbolList[3].transform.position.y, sprites[3].transform.position.z)));
        var tween5 = Go.to(sprites[4].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[3].transform.position.x, m_Reels[index + 3].symbolList[4].transform.position.y, sprites[4].transform.position.z)));
        var tween6 = Go.to(sprites[5].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[4].transform.position.x, m_Reels[index + 3].symbolList[5].transform.position.y, sprites[5].transform.position.z)));
        var tween7 = Go.to(sprites[6].transform, 0.5f, new GoTweenConfig().position(new Vector3(m_Reels[index + 3].symbolList[5].transform.position.x, m_Reels[index + 3].symbolList[6].transform.position.y, sprites[6].transform.position.z)));

        // Matches the 0.5 s tween length, then waits one more frame before the final positions are
        // read.
        yield return new WaitForSeconds(0.5f);
        yield return null;

        for (int i = 0; i < 7; i++)
        {
            SymbolDimensions dimensions = m_Settings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId("WILD");
            Vector3 position = sprites[i].transform.position;
            // Keeps the tweened x and y and puts z 0.5 below the target slot's graphics node.
            position.z = m_Reels[index + 3].symbolList[i].getGraphicsNodePosition().z - 0.5f;
            m_Reels[index + 3].addReelObject(sprites[i].gameObject);

            sprites[i].transform.position = position;
            // Slot i of the target reel takes sprite i as its animated symbol. The prefab needs an
            // IAnimatedSymbol component and a child ParticleSystem, which is stopped.
            m_Reels[index + 3].symbolList[i].setAnimatedSymbol(sprites[i].GetComponent<IAnimatedSymbol>());
            sprites[i].GetComponentInChildren<ParticleSystem>().Stop();

        }
    }
    /// <summary>
    /// Starts the fire rain. RestoreBackground stops it again.
    /// </summary>
    public void ChangeBackground()
    {
        m_FireRainParticles.Play();
    }

    public void RestoreBackground()
    {
        m_FireRainParticles.Stop();
    }
}
