/*
 * Delegate types that machine views use to show results, request the next spin, and signal
 * animation end, spin start and end, and wins.
 */
namespace MelriRia{
	public class MachineViewDefinitions {
        public delegate void OnDisplayResult(ISpinResult spinResult);
        public delegate ISpinResult OnNextSpinRequest(MachineView machineView);
        public delegate void OnSpinAnimationEnd();
		public delegate void OnStopSpinAvailable();
		public delegate void spinStartCallback(ISpinResult spinResult);
		public delegate void spinEndCallback(IMachineView machineView);
		public delegate void winCallback(IWin win,IMachineView machineView);
    }
}
