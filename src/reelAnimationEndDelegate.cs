// Raised by SpinAnimator with the index of a reel whose stop movement has ended.
public delegate void reelAnimationEndDelegate(int reelIndex);
