using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shared part of the displayers that show one side-win type: a win is claimed when it is a side
	/// experience win of that type, and each claimed win reaches onWinEnd exactly once.
	/// </summary>
	public abstract class SideExperienceDisplayerBase : ISideExperienceDisplayer
	{
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get; protected set; }
		public bool shouldDisableStopSpin { get; protected set; }

		protected Action m_OnFreeSpinsUpdate;
		protected Action<long> m_OnWinGain;

		// The side win type this displayer claims; null for a displayer that claims no win.
		protected virtual SIDE_WIN_TYPE? sideWinType { get { return null; } }

		// Shows a claimed win; onEnd may be called more than once, only the first call ends the win.
		protected virtual void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			onEnd();
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			return sideWinType.HasValue && win != null && win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE
				&& ((ISideExperienceWin)win).getSideWinType() == sideWinType.Value;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (!hasSideExperienceToDisplay(win))
			{
				return;
			}
			bool ended = false;
			Display(win, isStopSpinPressed, () =>
			{
				if (ended)
				{
					return;
				}
				ended = true;
				onWinEnd(win.getWinAmount());
			});
		}

		// Instantiates the machine's prefab under parent and returns its T component; null when the
		// machine has no such prefab, and then the win is ended without an animation.
		protected static T LoadController<T>(string prefabName, string machineTag, GameObject parent) where T : class
		{
			GameObject instance = LoadExperienceObject(prefabName, machineTag, parent);
			return instance == null ? null : instance.GetComponent(typeof(T)) as T;
		}

		protected static GameObject LoadExperienceObject(string prefabName, string machineTag, GameObject parent)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, machineTag);
			if (prefab == null)
			{
				return null;
			}
			GameObject instance = UnityEngine.Object.Instantiate(prefab);
			instance.transform.parent = parent.transform;
			return instance;
		}

		// Runs routine on the controller's own behaviour, then onEnd.
		protected static void RunThen(object controller, IEnumerator routine, Action onEnd)
		{
			((MonoBehaviour)controller).StartCoroutine(Sequence(routine, onEnd));
		}

		static IEnumerator Sequence(IEnumerator routine, Action onEnd)
		{
			yield return routine;
			onEnd();
		}

		// Opens a screen prefab and ends when the screen closes; without the prefab it ends at once.
		protected static void ShowScreenThen(string prefabName, string machineTag, Action<GameObject> setup, Action onEnd)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, machineTag);
			if (prefab == null)
			{
				onEnd();
				return;
			}
			GameObject screenObject = UnityEngine.Object.Instantiate(prefab);
			if (setup != null)
			{
				setup(screenObject);
			}
			Screen screen = screenObject.GetComponent<Screen>();
			if (screen == null)
			{
				onEnd();
				return;
			}
			screen.onClose += (Screen _screen) => onEnd();
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
			m_OnFreeSpinsUpdate = onFreeSpinsUpdate;
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
			m_OnWinGain = onWinGain;
		}

		public virtual void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {}
		public virtual void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {}
		public virtual void DisplaySideExperienceOnSpinEnd() {}
		public virtual void DisplayInitialState(ResultSet spinResult) {}
		public virtual void DisplayInitialState(CompositeResultSet compResultSet) {}
		public virtual bool shouldPromptProgressLossOnExit() { return false; }
		public virtual void onBetUpPressed() {}
		public virtual void onBetDownPressed() {}
		public virtual void onMaxBetPressed() {}
		public virtual void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
		public virtual IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
		public virtual void OnMachineExit() {}
	}
}
