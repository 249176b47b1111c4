// Stand-in for tk2d's tk2dUITweenItem: the press-scale tween of a button; nothing is drawn, so it only holds its enabled state.
public class tk2dUITweenItem : tk2dUIBaseItemControl
{
}
