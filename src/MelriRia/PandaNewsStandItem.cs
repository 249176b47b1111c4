using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One page of the Panda lobby's news stand: shows its promotion's picture; a press runs the promotion's
	/// action. While lockOnSwipe is set (its machine is downloading) the stand doesn't swipe away from it.
	/// </summary>
	public class PandaNewsStandItem : MonoBehaviour
	{
		public tk2dUIItem button;
		public Renderer pictureRenderer;
		public bool lockOnSwipe;

		private IPNSPromotionData m_Promotion;

		public void Setup(IPNSPromotionData promotion)
		{
			m_Promotion = promotion;
			promotion.SetItem(gameObject);
			pictureRenderer.material.SetTexture("_MainTex", promotion.texture);
			button.OnClick += onClick;
		}

		void onClick()
		{
			m_Promotion.onClick();
		}

		void OnDestroy()
		{
			if (m_Promotion != null)
			{
				m_Promotion.OnDestroy();
			}
		}
	}
}
