// Stand-in for tk2d's tk2dClippedSprite: a sprite shown only inside a clip rectangle (0..1 of the sprite).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft = Vector2.zero;
    public Vector2 clipTopRight = Vector2.one;

    public Rect ClipRect
    {
        get { return new Rect(clipBottomLeft.x, clipBottomLeft.y, clipTopRight.x - clipBottomLeft.x, clipTopRight.y - clipBottomLeft.y); }
        set { clipBottomLeft = new Vector2(value.x, value.y); clipTopRight = new Vector2(value.x + value.width, value.y + value.height); }
    }
}
