// Stand-in for tk2d's tk2dSpriteAnimator: plays clips on the frame loop (playing a clip that is already playing goes on); a clip that plays once stops after its duration and raises AnimationCompleted.
// Clip art is not shipped: a clip asked for by name is a blank placeholder of 30 frames at 30 fps that plays once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool playAutomatically;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private readonly Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();
    private tk2dSpriteAnimationClip currentClip;
    private float clipTime;

    public tk2dSpriteAnimationClip DefaultClip { get { return GetClipByName("default"); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
    public bool Playing { get; private set; }
    public float ClipTimeSeconds { get { return clipTime; } }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        tk2dSpriteAnimationClip clip;
        if (!clips.TryGetValue(name, out clip))
        {
            clip = new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[30], wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
            for (int i = 0; i < clip.frames.Length; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
            clips[name] = clip;
        }
        return clip;
    }

    public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && clip != null && currentClip == clip; }
    public void Play() { Play(currentClip ?? DefaultClip); }
    public void Play(string name) { Play(GetClipByName(name)); }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null || IsPlaying(clip)) return;
        currentClip = clip;
        clipTime = 0f;
        Playing = true;
    }

    public void StopAndResetFrame() { Playing = false; clipTime = 0f; }

    void Start() { if (playAutomatically) Play(DefaultClip); }

    void LateUpdate()
    {
        if (!Playing || currentClip == null) return;
        clipTime += Time.deltaTime;
        float duration = currentClip.Duration;
        bool once = currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
        if (!once)
        {
            if (duration > 0f && clipTime >= duration) clipTime %= duration;
            return;
        }
        if (clipTime < duration) return;
        clipTime = duration;
        Playing = false;
        AnimationCompleted?.Invoke(this, currentClip);
    }
}
