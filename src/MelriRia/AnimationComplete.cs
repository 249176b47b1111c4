namespace MelriRia
{
	/// <summary>
	/// Raised when a line animation has ended.
	/// </summary>
	public delegate void AnimationComplete();
}
