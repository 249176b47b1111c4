/*
 * Sets up a first-visit animation for a machine GUI and machine tag, taking a completion callback.
 */
namespace MelriRia {
    public interface IMachineFirstTimeExperienceAnimator {
        void SetupAnimator(MachineGUI machineGUI, string machineTag, System.Action onComplete);
    }
}
