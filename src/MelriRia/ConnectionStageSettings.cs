/*
 * Inspector-editable asset lists for the connection stage. Each overridden property returns its
 * backing list itself, so callers share and can change that instance. extraSounds is not
 * overridden and still throws. The text asset list is private and begins empty.
 */
using System.Collections.Generic;

namespace MelriRia
{
public class ConnectionStageSettings : AbstractStageSetting
{
	public string Tag;

    public List<string> _extraPrefabs = new List<string>();
    public List<string> _requiredScenes = new List<string>();
	public List<string> _requiredPrefabs = new List<string>();
	public List<string> _requiredSounds = new List<string>();
	private List<string> _requiredTextAssets = new List<string>();

	public override List<string> requiredPrefabs
	{
		get { return _requiredPrefabs; }
	}

	public override List<string> requiredSounds
	{
		get { return _requiredSounds; }
	}

	public override List<string> requiredTextAssets
	{
		get { return _requiredTextAssets; }
	}

    public override List<string> extraPrefabs
	{
        get { return _extraPrefabs; }
    }

    public override List<string> requiredScenes
	{
		get { return _requiredScenes; }
	}
}
}
