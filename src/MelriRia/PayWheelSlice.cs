/*
 * Sets up one pay wheel slice to show either a coin reward or a free-spins reward, and can then
 * pulse that slice's sprite. init must run before playWinAnimation, because init picks the sprite
 * renderer that the animation tweens.
 */
using UnityEngine;


namespace MelriRia {
	public class PayWheelSlice : MonoBehaviour {

		public GameObject m_CoinsRewardGameObject;
		public GameObject m_FreeSpinsRewardGameObject;

		private SpriteRenderer m_SpriteRenderer;

		private ITextComponent m_WinAmountText;


		/// <summary>
		/// Shows only the child object for the reward's type and writes the amount into that
		/// child's text. A coin reward is scaled by the bet, and a free-spins reward is shown as
		/// is.
		/// </summary>
		public void init(RewardFromSymbolSideExperience.RewardProperty reward, int bet) {

			long winAmount = 0;


			if (reward.type == RewardFromSymbolSideExperience.RewardType.COINS) {
				m_CoinsRewardGameObject.SetActive(true);
				m_FreeSpinsRewardGameObject.SetActive(false);
                m_WinAmountText = (ITextComponent)m_CoinsRewardGameObject.GetComponentInChildren(typeof(ITextComponent));
				
                // The value is cast to long before the multiply, so a large value times a large
                // bet is computed in 64 bits. For example, Value 5 and bet 200 give 1000.
                winAmount = (long)reward.Value * bet;

				m_SpriteRenderer = m_CoinsRewardGameObject.GetComponent<SpriteRenderer>();
			}
			else if (reward.type == RewardFromSymbolSideExperience.RewardType.FREE_SPINS) {
				m_CoinsRewardGameObject.SetActive(false);
				m_FreeSpinsRewardGameObject.SetActive(true);

                m_WinAmountText = (ITextComponent)m_FreeSpinsRewardGameObject.GetComponentInChildren(typeof(ITextComponent));
				winAmount = reward.Value;

				m_SpriteRenderer = m_FreeSpinsRewardGameObject.GetComponent<SpriteRenderer>();
			}

			m_WinAmountText.text = Tools.getNumericFormatString(winAmount);
		}

		public void playWinAnimation(float duration) {

			GoTweenConfig tween_config = new GoTweenConfig();
			// An iteration count of -1 with PingPong keeps the tint swinging back and forth until
			// something else stops the tween.
			tween_config.iterations = -1;
			tween_config.loopType = GoLoopType.PingPong;

			MaterialColorTweenProperty pp = new MaterialColorTweenProperty(Color.white, "_TintColor", false);
			
			tween_config.addTweenProperty(pp);

			GoTween tween = new GoTween(m_SpriteRenderer.material, duration, tween_config, null);
			Go.addTween(tween);
		}

	}
}
