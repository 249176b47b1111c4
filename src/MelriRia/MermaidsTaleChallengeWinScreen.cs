/*
 * Fills a challenge win popup with the prize, bonus and total win, each formatted by
 * Tools.convertToThreeDigitWithDecimal, and closes the popup's Screen when the collect button is
 * clicked.
 */
using UnityEngine;
using Com.Mod.Games.Utils;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// Handles visuals for the timed challenge win screen
	/// </summary>
	public class MermaidsTaleChallengeWinScreen : MonoBehaviour 
	{
		
		private Screen screen;

		[SerializeField] private tk2dUIItem collectButton;
		[SerializeField] private TextMeshPro challengeScoreText;
		[SerializeField] private TextMeshPro challengeBonusText;
		[SerializeField] private TextMeshPro challengeWin;
		
		private void Start() 
		{
			// The Screen is looked up in Start, so the collect button works only after Start has
			// run.
			screen = GetComponent<Screen>();

			collectButton.OnClick += onCollectClick;
		}

		/// <summary>
		/// When collect button is clicked close screen
		/// </summary>
		private void onCollectClick()
		{
			screen.Close();
		}

		public void runWinAnimation(TimedChallengeResultData data)
		{
			challengeScoreText.text = Tools.convertToThreeDigitWithDecimal(data.challengePrize);
			challengeBonusText.text = Tools.convertToThreeDigitWithDecimal(data.challengeBonus);
			challengeWin.text = Tools.convertToThreeDigitWithDecimal(data.winAmount);
		}
	}
}
