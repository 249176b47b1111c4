/*
 * Lets the player pick one of three progressive jackpot tiers (bronze, silver or gold) and reports
 * the chosen tier's minimum bet. Awake caches the text components, so it must run before init.
 * init copies the given symbol's sprite onto every jackpot sprite and destroys the symbol's
 * object. For each jackpot entry, it shows the minimum bet and the player's current pot, and it
 * locks silver or gold when the player's level is below the level that bet needs. Selecting a tier
 * calls the init callback with that tier's minimum bet and closes the screen, while FixedUpdate
 * keeps the pot amounts current.
 */
using System;
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class ProgressiveJackpotScreen : MonoBehaviour
	{
		public GameObject m_BronzeBet;
		public GameObject m_SilverBet;
		public GameObject m_GoldBet;
		public tk2dUIItem m_BronzeButton;
		public tk2dUIItem m_SilverButton;
		public tk2dUIItem m_GoldButton;
		public GameObject m_BronzeAmount;
		public GameObject m_SilverAmount;
		public GameObject m_GoldAmount;
		public GameObject m_SilverLocked;
		public GameObject m_GoldLocked;
		public tk2dSprite[] jackpotsSprite;

		ITextComponent m_BronzeBetText;
		ITextComponent m_SilverBetText;
		ITextComponent m_GoldBetText;
		ITextComponent m_BronzeAmountText;
		ITextComponent m_SilverAmountText;
		ITextComponent m_GoldAmountText;
		IPlayer m_Player;

		/// <summary>
		/// Minimum bets set by init; a tier with no entry keeps 0 and its button gets no handler.
		/// </summary>
		int m_BronzeMinBet;
		int m_SilverMinBet;
		int m_GoldMinBet;
		Action<int> OnComplete;
		Screen m_screen;

		MachineSettings m_machineSettings;

		void Awake ()
		{
			m_BronzeBetText 	= (ITextComponent)m_BronzeBet.GetComponent(typeof(ITextComponent));
			m_SilverBetText 	= (ITextComponent)m_SilverBet.GetComponent(typeof(ITextComponent));
			m_GoldBetText 		= (ITextComponent)m_GoldBet.GetComponent(typeof(ITextComponent));
			m_BronzeAmountText 	= (ITextComponent)m_BronzeAmount.GetComponent(typeof(ITextComponent));
			m_SilverAmountText 	= (ITextComponent)m_SilverAmount.GetComponent(typeof(ITextComponent));
			m_GoldAmountText 	= (ITextComponent)m_GoldAmount.GetComponent(typeof(ITextComponent));
			m_screen 			= GetComponent<Screen>();
		}

		public void init (MachineSettings machineSettings, ProgressiveJackpotParams[] progressiveJackpots, IPlayer player, Symbol symbol, Action<int> onComplete)
		{
			m_machineSettings = machineSettings;

			// The symbol is consumed: it is hidden, its sprite collection and name are copied,
			// then its GameObject is destroyed, so the caller must not use it afterwards.
			symbol.gameObject.SetActive(false);
			foreach(var i in jackpotsSprite)
			{
				i.SetSprite(symbol.sprite.Collection, symbol.spriteName);
			}
			UnityEngine.Object.Destroy(symbol.gameObject);

			m_Player = player;
			// Entries are matched by type. A second entry of the same type overwrites the texts
			// and bet and adds another click handler, so one click then calls OnComplete twice.
			foreach (ProgressiveJackpotParams progressiveJackpot in progressiveJackpots) 
			{
				if (progressiveJackpot.jackpotType == eJackpotType.BRONZE) 
				{
					m_BronzeBetText.text = Tools.getNumericFormatString(progressiveJackpot.minimumBet);
					m_BronzeMinBet = progressiveJackpot.minimumBet;

					m_BronzeAmountText.text = Tools.getNumericFormatString(player.getBronzeJackpot(m_machineSettings.MACHINE_TAG));
					m_BronzeButton.OnClick += bronzeSelected;
				} 
				else if (progressiveJackpot.jackpotType == eJackpotType.SILVER) 
				{
					//check lvl
					int level = LevelComponent.getLevelNeededForBet(progressiveJackpot.minimumBet);
					// Example: if the needed level is 10, a level 9 player sees the lock overlay
					// and the button component is disabled; level 10 or higher leaves the tier
					// unlocked.
					if (player.getLevel () < level) 
					{
						m_SilverLocked.SetActive (true);
						m_SilverButton.enabled = false;
					}

					m_SilverBetText.text = Tools.getNumericFormatString(progressiveJackpot.minimumBet);
					m_SilverMinBet = progressiveJackpot.minimumBet;

					m_SilverAmountText.text = Tools.getNumericFormatString(player.getSilverJackpot(m_machineSettings.MACHINE_TAG));
					m_SilverButton.OnClick += silverSelected;
				} 
				else if (progressiveJackpot.jackpotType == eJackpotType.GOLD)
				{
					//check lvl
					int level = LevelComponent.getLevelNeededForBet(progressiveJackpot.minimumBet);
					if (player.getLevel () < level) 
					{
						m_GoldLocked.SetActive (true);
						m_GoldButton.enabled = false;
					}

					m_GoldBetText.text = Tools.getNumericFormatString(progressiveJackpot.minimumBet);
					m_GoldMinBet = progressiveJackpot.minimumBet;

					m_GoldAmountText.text = Tools.getNumericFormatString(player.getGoldJackpot(m_machineSettings.MACHINE_TAG));
					m_GoldButton.OnClick += goldSelected;
				}
				else
				{
					LogManager.sharedManager.LogError("Couldn't find Progressive jackpot");
				}
			}

			this.OnComplete = onComplete;
		}

		/// <summary>
		/// Each selection reports the bet before closing, so the callback runs while the screen is
		/// still open.
		/// </summary>
		private void bronzeSelected ()
		{
			OnComplete (m_BronzeMinBet);
			m_screen.Close ();
		}
		
		private void silverSelected ()
		{
			OnComplete (m_SilverMinBet);
			m_screen.Close ();
		}

		private void goldSelected ()
		{
			OnComplete (m_GoldMinBet);
			m_screen.Close ();
		}

		/// <summary>
		/// Runs every physics step once init has set m_Player. m_machineSettings is assigned before
		/// m_Player, so the machine tag is available here.
		/// </summary>
		private void FixedUpdate ()
		{
			if(m_Player!=null){
				m_BronzeAmountText.text = Tools.getNumericFormatString(m_Player.getBronzeJackpot(m_machineSettings.MACHINE_TAG));
				m_SilverAmountText.text = Tools.getNumericFormatString(m_Player.getSilverJackpot(m_machineSettings.MACHINE_TAG));
				m_GoldAmountText.text = Tools.getNumericFormatString(m_Player.getGoldJackpot(m_machineSettings.MACHINE_TAG));
			}
		}

		/// <summary>
		/// Drops the references to scene objects, text components and the player when the component
		/// is destroyed.
		/// </summary>
		void OnDestroy() {
			m_BronzeBet = null;
			m_SilverBet = null;
			m_GoldBet = null;
			m_BronzeButton = null;
			m_SilverButton = null;
			m_GoldButton = null;
			m_BronzeAmount = null;
			m_SilverAmount = null;
			m_GoldAmount = null;
			jackpotsSprite = null;

			m_BronzeBetText = null;
			m_SilverBetText = null;
			m_GoldBetText = null;
			m_BronzeAmountText = null;
			m_SilverAmountText = null;
			m_GoldAmountText = null;
			m_Player = null;
		}
	}	
}
