/// <summary>
/// Raised by SpinAnimator with the index of a reel whose stop movement has ended.
/// </summary>
public delegate void reelAnimationEndDelegate(int reelIndex);
