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

	public virtual void setPlayer(IPlayer player) {
		this.player = player;
	}
}
