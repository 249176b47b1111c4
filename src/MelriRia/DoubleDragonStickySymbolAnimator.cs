/*
 * Handles the sticky-symbol side experience during respins. After each spin's lines are shown, it
 * creates a dragon object and a small frame for every new sticky symbol outside column 0. It fires
 * a lightning bolt at each one and keeps them in m_PendingStickyWilds across spins. On the last
 * spin it hands the stickies to reel 0, runs the respin animator's end sequence and, when there is
 * a win, waits on the end screen until it is closed. SetMachineSettings and
 * setReelSystemForAnimation must be called before OnAfterLinesDisplay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MelriRia
{
	/// <summary>
	/// Links a spawned sticky dragon and its frame to the grid cell it covers, so they can be
	/// matched again by row and column.
	/// </summary>
	public struct StickySymbolHolder
	{
		public GameObject sticky_sprite;
		public GameObject frame_sprite;
		public int row;
		public int column;

		public StickySymbolHolder(GameObject sticky_sprite, GameObject frame_sprite, int row, int column)
		{
			this.row = row;
			this.column = column;
			this.sticky_sprite = sticky_sprite;
			this.frame_sprite = frame_sprite;
		}
	}

	public class DoubleDragonStickySymbolAnimator : MonoBehaviour, IStickySymbolAnimator
	{
		[SerializeField] private GameObject m_SmallFramePrefab;
		[SerializeField] private GameObject m_LightninigShootPrefab;
		[SerializeField] private GameObject m_MachineBackgroundObject;
		[Space(10)] [SerializeField] private AudioClip m_LightninigShootSound;
		[Space(10)] [SerializeField] private DoubleDragonRespinEndScreen m_RespinEndScreen;

		private bool m_PendingExperienceEnd;
		private long m_PendingWin;
		/// <summary>
		/// Lives across spins and is cleared only when the experience ends.
		/// </summary>
		private List<StickySymbolHolder> m_PendingStickyWilds = new List<StickySymbolHolder>(15);
		private bool m_InRespin;
		private MachineSettings m_MachineSettings;
		private IRespinAnimator m_RespinAnimator;
		private ReelSystem m_ReelSystem;

		private void Awake()
		{
		}

		private void Start()
		{
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			m_MachineSettings = machineSettings;
		}

		/// <summary>
		/// lastSpin and accumulatedLineWin are saved first, because the end-of-experience branch
		/// below depends on them after the lightning has played.
		/// </summary>
		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
		{
			m_PendingExperienceEnd = win.resultData.lastSpin;
			m_PendingWin = win.resultData.accumulatedLineWin;
			var new_sticky_symbols = new List<GameObject>(15);
			foreach (var data in win.getSymbolsSideExperienceData())
			{
				if (data.column == 0)
				{
					continue;
				}
				if (data.shouldBecomeSticky)
				{
					// The prefab is chosen by symbol name: the three NORMAL_1_RESPIN variants load
					// DD_Item_01, and any other name loads DD_Item_02.
					GameObject prefab = ResourceManager.sharedManager.LoadPrefab(isBlueDragon(data) ? "DD_Item_01" : "DD_Item_02",
						m_MachineSettings.MACHINE_TAG);
					var sticky_sprite = Instantiate(prefab);
					var frame_sprite = Instantiate(m_SmallFramePrefab);
					// The z offset falls by 0.01 per column, so column 1 gets 4.44 and column 4
					// gets 4.41. This gives each column its own depth.
					sticky_sprite.transform.position = data.symbol.transform.position + new Vector3(0, 0, 4.45f - data.column*0.01f);
					sticky_sprite.transform.parent = transform;
					frame_sprite.transform.parent = sticky_sprite.transform;
					frame_sprite.transform.localPosition = new Vector3(0, 0, -0.05f);
					m_PendingStickyWilds.Add(new StickySymbolHolder(sticky_sprite, frame_sprite, data.row, data.column));
					new_sticky_symbols.Add(sticky_sprite);
				}
			}

			if (new_sticky_symbols.Count > 0)
			{
				yield return StartCoroutine(shootLightninigRoutine(new_sticky_symbols));
			}

			if (m_PendingExperienceEnd)
			{
				foreach (var data in m_PendingStickyWilds)
				{
					Destroy(data.frame_sprite.gameObject);
					// The frames are destroyed, and the dragons are passed to reel 0 as reel
					// objects before the list is cleared.
					m_ReelSystem.reelsList[0].addReelObject(data.sticky_sprite.gameObject);
				}
				m_PendingStickyWilds.Clear();
				if (m_RespinAnimator == null)
				{
					// Found by scene object name on first use and cached for later spins.
					m_RespinAnimator = GameObject.Find("RespinExperience(Clone)").GetComponent<IRespinAnimator>();
				}
				yield return StartCoroutine(m_RespinAnimator.runEndOfExperienceFromStickyExperience(null, null, null, 0, null));

				if (m_PendingWin > 0)
				{
					var respin_screen = Instantiate(m_RespinEndScreen);
					respin_screen.transform.parent = transform;
					bool screen_open = true;
					respin_screen.Create(m_PendingWin, () =>
					{
						screen_open = false;
					});

					// Yields one frame at a time until the screen's close callback clears
					// screen_open, so this coroutine does not end until the player closes the
					// screen.
					while (screen_open)
					{
						yield return null;
					}
				}
			}
		}

		/// <summary>
		/// Every bolt starts at the dragon position on reel 0 and is rotated and stretched toward
		/// its target. For a vector of (0, 500) the angle is 90 degrees and scale_x is 500/250*0.5
		/// = 1. Each bolt is destroyed after 0.5 s, which matches the wait at the end.
		/// </summary>
		private IEnumerator shootLightninigRoutine(List<GameObject> new_sticky_symbols)
		{
			var shake = m_MachineBackgroundObject.transform.shake(2, new Vector3(10, 10, 0));
			SoundManager.sharedManager().playEffect(m_LightninigShootSound);
			foreach (var symbol in new_sticky_symbols)
			{
				var lightnig = Instantiate(m_LightninigShootPrefab);
				lightnig.transform.SetParent(m_ReelSystem.reelsList[0].transform, false);
				lightnig.transform.localPosition = DoubleDragonRespinAnimator.DRAGON_POSITION_ON_REEL;
				var vector = symbol.transform.position - lightnig.transform.position;
				var distance = vector.magnitude;
				float rotation = Mathf.Atan2(vector.y, vector.x);
				rotation *= Mathf.Rad2Deg;
				var scale_x = distance/250 * 0.5f;
				lightnig.transform.localRotation = Quaternion.Euler(0, 0, rotation);
				lightnig.transform.localScale = new Vector3(scale_x, 1, 1);
				Destroy(lightnig, 0.5f);
			}

			yield return new WaitForSeconds(0.5f);
		}

		/// <summary>
		/// For each cell outside column 0, it gives the reel symbol the IAnimatedSymbol of any
		/// pending sticky at the same row and column, then reports completion right away.
		/// </summary>
		private IEnumerator stickyRoutine(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData,
			System.Action onCompletion)
		{
			foreach (var data in symbolsSideExperienceData)
			{
				if (data.column == 0)
				{
					continue;
				}
				foreach (var info in m_PendingStickyWilds)
				{
					if (info.column == data.column && info.row == data.row)
					{
						data.symbol.setAnimatedSymbol(info.sticky_sprite.GetComponent<IAnimatedSymbol>());
					}
				}
			}
			onCompletion();
			yield break;
		}

		private bool isBlueDragon(StickySymbolsSideExperienceSymbolData data)
		{
			return data.symbolName == "NORMAL_1_RESPIN" || data.symbolName == "NORMAL_1_RESPIN_1" ||
			       data.symbolName == "NORMAL_1_RESPIN_2";
		}

		public void RunStickySymbolsAnimation(
			List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, System.Action onCompletion)
		{
			StartCoroutine(stickyRoutine(symbolsSideExperienceData, onCompletion));
		}

		private IEnumerator finishAnimationRoutineForSticky(System.Action onCompletion)
		{
			onCompletion();
			yield break;
		}

		private IEnumerator delayForAnimation()
		{
			yield return new WaitForSeconds(1);
		}

		public void setReelSystemForAnimation(ReelSystem reelSystem)
		{
			m_ReelSystem = reelSystem;
		}

		public GameObject[][] getSymbolsForAnimations
		{
			get { return null; }
		}

		public void OnSpinEnd()
		{
		}
	}
}
