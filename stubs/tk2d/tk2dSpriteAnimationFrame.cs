// Stand-in for tk2d's tk2dSpriteAnimationFrame: one frame of a clip.
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}
