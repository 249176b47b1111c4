using UnityEngine;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// Popup at a race's end: shows the player's final rank and score; the close button closes it.
	/// </summary>
	public class RaceEndedPopupScript : MonoBehaviour
	{
		public tk2dUIItem m_CloseButton;
		public TextMeshPro rankText;
		public TextMeshPro scoreText;

		public void Show(RaceManager raceManager)
		{
			rankText.text = (raceManager.getSortedLeaderBoardDesc().FindIndex(entry => entry.isThisTheActualPlayer) + 1).ToString();
			scoreText.text = Tools.getNumericFormatString(raceManager.playerScore);
		}

		private void Start()
		{
			m_CloseButton.OnClick += onClose;
		}

		private void onClose()
		{
			Destroy(gameObject);
		}
	}
}
