/// <summary>
/// The spin animator a machine's scene holds itself (MachineView finds it there instead of
/// creating one); it spins the reels as SpinAnimator does.
/// </summary>
public class CustomSpinAnimator : SpinAnimator
{
}
