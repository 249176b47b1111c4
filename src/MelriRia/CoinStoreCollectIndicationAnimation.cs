using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The badge on the lobby's store button that says the store's free bonus is ready: it pops in (with the
	/// "new" label for a player who never took it) and pulses until it is turned off.
	/// </summary>
	public class CoinStoreCollectIndicationAnimation : MonoBehaviour
	{
		[SerializeField] private GameObject m_FirstTimeLabel;
		private GoTweenChain m_Pulse;

		public void runStartAnimation(bool hasTakenCoinStoreBonusBefore)
		{
			if (m_FirstTimeLabel != null) m_FirstTimeLabel.SetActive(!hasTakenCoinStoreBonusBefore);
			transform.localScale = Vector3.zero;
			m_Pulse = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			m_Pulse.append(transform.scaleTo(0.3f, Vector3.one));
			m_Pulse.append(transform.scaleTo(0.5f, new Vector3(1.1f, 1.1f, 1f)));
			m_Pulse.append(transform.scaleTo(0.5f, Vector3.one));
			m_Pulse.play();
		}

		public void disableIndication()
		{
			if (m_Pulse != null)
			{
				m_Pulse.destroy();
				m_Pulse = null;
			}
			gameObject.SetActive(false);
		}
	}
}
