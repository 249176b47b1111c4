/*
 * Keeps the game's mute setting. A shared instance, created on first request, loads the saved flag
 * and applies it to the global AudioListener volume: 0 when muted, 1 otherwise. toggleMute flips
 * the flag, applies the volume again and saves it.
 */
using UnityEngine;

public class GameSettingsManager
{
	private SettingsData settingsData;

	public static GameSettingsManager instance;

	public GameSettingsManager()
	{
		settingsData = new SettingsData ();
		settingsData.load ();

		
		if(settingsData.mute)
		{
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 1;
		}
	}
	
	public static  GameSettingsManager sharedManager ()
	{
		// The instance is built on the first call, and that is when the saved setting is first
		// read and applied.
		if (instance == null) {
			instance = new GameSettingsManager ();
		}
		
		return instance;
	}
	
	public void toggleMute()
	{
		settingsData.mute = !settingsData.mute;
		
		if(settingsData.mute)
		{
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 1;
		}
		settingsData.save();
	}
	
	public bool getMuteSetting()
	{
		return settingsData.mute;
	}

	void Update () {
	
	}
}
public class SettingsData
{
	public bool mute;
	
	public static readonly string MUTE_SETTING_TAG = "mute";
	
	public SettingsData()
	{
		
	}
	
	public void save()
	{
		// The flag is stored as an int under the "mute" key: 1 for muted, 0 for unmuted.
		PlayerPreferencesWriter.SetInt (MUTE_SETTING_TAG, mute ? 1:0);
		
		PlayerPreferencesWriter.Save ();
	}
	
	public void load()
	{
		
		// With no stored key, mute keeps its default of false, so a fresh install starts unmuted.
		if(PlayerPreferencesWriter.HasKey (MUTE_SETTING_TAG))
		{
			// Only a stored 1 reads as muted; any other value reads as unmuted.
			mute = PlayerPreferencesWriter.GetInt (MUTE_SETTING_TAG) == 1 ? true:false;
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
