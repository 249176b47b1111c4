using System.Collections;

namespace MelriRia
{
	/// <summary>
	/// The challenge bar on a machine: set up from the challenge's saved progress, then animated to
	/// each win's new total; currentAccumlated is the total the bar shows now.
	/// </summary>
	public interface IChallengeProgressBarAnimator
	{
		int currentAccumlated { get; }
		void Create(ChallengeConstructorData data, MachineSettings machine_settings);
		IEnumerator AnimateProgress(ChallengeWin win, bool stopSpinPressed);
	}
}
