// Stand-in for tk2d's tk2dSprite: the plain sprite.
public class tk2dSprite : tk2dBaseSprite
{
}
