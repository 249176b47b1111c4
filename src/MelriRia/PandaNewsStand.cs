/*
 * Sends one placement request for the news stand promotion and builds a promotion object for an
 * open-URL or open-machine reply. It adds that promotion as a page only after its texture has
 * loaded. Pages sit side by side at a fixed width, and a left or right swipe shifts them all so
 * that the chosen page sits at the origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Panda lobby's news stand: asks the server for the "NEWS_STAND" promotion and, once its picture is
	/// loaded, shows it as a page (an URL to open or a machine to enter); a swipe turns the pages.
	/// </summary>
	public class PandaNewsStand : MonoBehaviour
	{
		public const string PLACEMENT = "NEWS_STAND";

		[SerializeField] private PandaNewsStandItem m_ItemPrefab;
		[SerializeField] private GameObject m_DownloadLayerPrefab;
		[SerializeField] private tk2dSwipe m_Swipe;
		[SerializeField] private float m_PageWidth = 500f;

		private readonly List<PandaNewsStandItem> m_Items = new List<PandaNewsStandItem>();
		private int m_CurrentPage;

		void Awake()
		{
			m_Swipe.OnSwipeLeft += () => showPage(m_CurrentPage + 1);
			m_Swipe.OnSwipeRight += () => showPage(m_CurrentPage - 1);
		}

		public void Create(Player player)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.addField("placement", PLACEMENT);
			request.sendRequest("getpromotionbyplacement.php", (ServerResponse response) =>
			{
				JSONObject json = new JSONObject(response.text);
				bool success;
				string promotionType;
				// Any failed check, including an unsuccessful reply or a missing promotion_data
				// object, ends the callback without adding a page.
				if (!json.GetBoolSafe(out success, "success") || !success || !json.GetStringSafe(out promotionType, "promotion") || !json.hasFieldOfType("promotion_data", JSONObject.Type.OBJECT))
				{
					return;
				}
				IPNSPromotionData promotion = null;
				if (promotionType == "pns_open_url")
				{
					promotion = new PNSURLPromotion();
				}
				else if (promotionType == "pns_open_machine")
				{
					promotion = new PNSOpenMachinePromotion(GetComponentInParent<Lobby>().GetComponentInChildren<PandaSlotsLobbyGUI>(), GetComponent<SwipeAnimationComponent>(), m_DownloadLayerPrefab);
				}
				// Any other promotion type is ignored.
				if (promotion == null)
				{
					return;
				}
				promotion.loadData(json.GetField("promotion_data"), PLACEMENT, null, null);
				// A failed texture load does nothing, so no page appears.
				promotion.loadPromotionTexture(texture => addItem(promotion), () => { });
			});
		}

		private void addItem(IPNSPromotionData promotion)
		{
			PandaNewsStandItem item = Instantiate(m_ItemPrefab);
			item.transform.SetParent(transform, false);
			item.transform.localPosition = new Vector3(m_Items.Count * m_PageWidth, 0, 0);
			item.Setup(promotion);
			m_Items.Add(item);
		}

		private void showPage(int page)
		{
			// The bounds test runs first, so with no pages nothing is indexed; a current page
			// flagged lockOnSwipe keeps the stand where it is.
			if (page < 0 || page >= m_Items.Count || m_Items[m_CurrentPage].lockOnSwipe)
			{
				return;
			}
			m_CurrentPage = page;
			for (int i = 0; i < m_Items.Count; i++)
			{
				// With a width of 500 and page 1, items 0, 1 and 2 go to -500, 0 and 500.
				m_Items[i].transform.localPosition = new Vector3((i - page) * m_PageWidth, 0, 0);
			}
		}
	}
}
