// Stand-in for tk2d's tk2dSpriteAnimationClip: a named run of frames at a frame rate; lasts frames / fps seconds.
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;

    internal float Duration { get { return fps > 0 ? frames.Length / fps : 0f; } }
}
