/*
 * Loads the SettingsScreen prefab for the given resource tag and instantiates it under parent. It
 * then finds the component that implements ISettingsScreen and constructs it with the device id,
 * the player and the whats-new flag before returning it.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Opens the settings screen of a stage from its "SettingsScreen" prefab.
	/// </summary>
	public static class SettingsScreen
	{
		public static ISettingsScreen Create(string resourceRequestTag, string deviceId, GameObject parent, IPlayer player, bool hasWhatsNewButton)
		{
			GameObject settingsScreenPrefab = ResourceManager.sharedManager.LoadPrefab("SettingsScreen", resourceRequestTag);
			GameObject settingsScreenObject = (GameObject)Object.Instantiate(settingsScreenPrefab);
			settingsScreenObject.transform.parent = parent.transform;
			ISettingsScreen settingsScreen = (ISettingsScreen)settingsScreenObject.GetComponent(typeof(ISettingsScreen));
			// Construct runs after parenting, so the screen already sits under parent when it sets
			// itself up.
			settingsScreen.Construct(resourceRequestTag, deviceId, player, hasWhatsNewButton);
			return settingsScreen;
		}
	}
}
