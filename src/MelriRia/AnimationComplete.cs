namespace MelriRia
{
	public delegate void AnimationComplete();
}
