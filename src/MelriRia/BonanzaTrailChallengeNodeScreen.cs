/*
 * Fills a challenge popup through Create and hands the play-button tap back to the caller. Awake
 * resolves the text components and subscribes to the button. Create writes the title, goal title,
 * progress and info, so those four objects must be assigned. A tap calls the stored action with 0
 * and then closes the screen. Create must therefore run before any tap.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public class BonanzaTrailChallengeNodeScreen : MonoBehaviour, IChallengeNodeScreen {
		public GameObject titleObject;
		public GameObject goalTitleObject;
		public GameObject infoObject;
		public GameObject progressObject;
		public GameObject challengeNumberObject;
		public tk2dUIItem playButtonObject;
		public tk2dSprite machineThemeObject;
		private ITextComponent m_Title;
		private ITextComponent m_GoalTitle;
		private ITextComponent m_Info;
		private ITextComponent m_Progress;
		private ITextComponent m_ChallengeNumber;
		private Action<int> m_UserAction;
		private Screen m_Screen;

		private void Awake() {
			// An unassigned object gives a null text component.
			m_Title = titleObject ? titleObject.GetComponent<ITextComponent>() : null;
			m_GoalTitle = goalTitleObject ? goalTitleObject.GetComponent<ITextComponent>() : null;
			m_Info = infoObject ? infoObject.GetComponent<ITextComponent>() : null;
			m_Progress = progressObject ? progressObject.GetComponent<ITextComponent>() : null;
			m_ChallengeNumber = challengeNumberObject ? challengeNumberObject.GetComponent<ITextComponent>() : null;
			m_Screen = GetComponent<Screen>();
			playButtonObject.OnClick += OnBottomButtonPress;
		}

		private void Start() {

		}

		private void Update() {

		}

		private void OnBottomButtonPress() {
			m_UserAction(0);
			m_Screen.Close();
		}

		public void Create (string title, string goalInfo, string goalTitle, string challengeTitle, int progress, int progressGoal, int rewardType, Action<int> action)
		{
			m_Title.text = title;
			// The goal title field shows the challengeTitle argument, not goalTitle.
			m_GoalTitle.text = challengeTitle;
			// Progress is shown as accumulated over target. For example, 3 and 10 give "3/10".
			m_Progress.text = string.Format("{0}/{1}", progress, progressGoal);
			m_Info.text = goalInfo;
			m_UserAction = action;
		}
	}
}
