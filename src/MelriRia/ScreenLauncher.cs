/*
 * Opens a screen from a prefab, either given directly or loaded by name and tag when Launch runs,
 * runs a setup action on its Screen component and forwards the screen's close to the caller.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ScreenLauncher
	{
		private string prefabName;

		private string resourceRequestTag;

		private Action<Screen> setupAction;

		private GameObject prefabToUse;

		public event Action onScreenLauncherClose;

		public bool wasLaunched { get; private set; }

		public ScreenLauncher(string prefabName, string resourceRequestTag, Action<Screen> setupAction)
		{
			this.wasLaunched = false;
			this.prefabName = prefabName;
			this.resourceRequestTag = resourceRequestTag;
			this.setupAction = setupAction;
		}

		public ScreenLauncher(GameObject prefab, Action<Screen> setupAction)
		{
			this.wasLaunched = false;
			this.setupAction = setupAction;
			this.prefabToUse = prefab;
		}

		/// <summary>
		/// Each call instantiates a new screen and sets wasLaunched, which nothing here resets; the
		/// prefab must carry a Screen component and setupAction must be non-null.
		/// </summary>
		public void Launch(Action onClose)
		{
			this.wasLaunched = true;
			GameObject loadedScreenPrefab = null;
			if (this.prefabToUse == null)
			{
				loadedScreenPrefab = ResourceManager.sharedManager.LoadPrefab(this.prefabName, this.resourceRequestTag);
			}
			else
			{
				loadedScreenPrefab = this.prefabToUse;
			}
			GameObject instantiatedScreen = (GameObject)UnityEngine.Object.Instantiate(loadedScreenPrefab);
			Screen screen = instantiatedScreen.GetComponent<Screen>();
			this.setupAction.Invoke(screen);
			// Subscribed after setup; on close the onScreenLauncherClose event fires before the
			// onClose passed to this call.
			screen.onClose += delegate(Screen returnScreen)
			{
				if (this.onScreenLauncherClose != null)
				{
					this.onScreenLauncherClose();
				}
				onClose.Invoke();
			};
		}
	}
}
