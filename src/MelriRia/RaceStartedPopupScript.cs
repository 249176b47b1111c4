using UnityEngine;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// Popup telling the player a race has started: shows the race's title, description and prize
	/// pool; the close button closes it.
	/// </summary>
	public class RaceStartedPopupScript : MonoBehaviour
	{
		public tk2dUIItem m_CloseButton;
		public TextMeshPro titleText;
		public TextMeshPro descriptionText;
		public TextMeshPro prizePoolText;

		public void Show(RaceManager raceManager)
		{
			titleText.text = raceManager.raceTitle;
			descriptionText.text = raceManager.raceDescription;
			prizePoolText.text = Tools.getNumericFormatString(raceManager.prizePool);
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
