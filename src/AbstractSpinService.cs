using System.Collections.Generic;
using MelriRia;

/// <summary>
/// What every spin service holds: the machine's settings, the player it pays, its odds service
/// and its side experiences.
/// </summary>
public abstract class AbstractSpinService {
	protected MachineSettings machineSettings;
	protected IPlayer player;
	protected IOddsService oddService;
	protected List<ISideExperience> sideExperiences = new List<ISideExperience>();

	/// <summary>
	/// The service is built before the machine hands it the player, so the side experiences that
	/// pay or save for the player take it here.
	/// </summary>
	public virtual void setPlayer(IPlayer player) {
		this.player = player;
		foreach (ISideExperience sideExperience in sideExperiences) {
			if (sideExperience is ChallengeManager) ((ChallengeManager)sideExperience).setPlayer(player);
			if (sideExperience is LuckyCallExperience) ((LuckyCallExperience)sideExperience).setPlayer(player);
		}
	}
}
