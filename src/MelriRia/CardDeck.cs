/*
 * Builds a full 52-card deck, thirteen values for each of the four suits with their colors. It
 * deals by picking a random remaining index and removing that card, so each card comes out at most
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class CardDeck
	{
		private List<SolitaireCard> m_Deck;
		
		public CardDeck()
		{
			m_Deck = new List<SolitaireCard>();
			
			for (int i = 1; i <= 13; ++i)
			{
				m_Deck.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.HEARTS, (eCardValue) i));
				m_Deck.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.DIAMONDS, (eCardValue) i));
				m_Deck.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.SPADES, (eCardValue) i));
				m_Deck.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.CLUBS, (eCardValue) i));
			}
		}
		#region Interface
		
		public SolitaireCard GetCardFromPile()
		{
			// Callers must check IsDeckEmpty first: on an empty list Range(0, 0) gives 0 and the
			// indexer throws.
			int index = UnityEngine.Random.Range(0, m_Deck.Count);
			SolitaireCard card = m_Deck[index];
			m_Deck.RemoveAt(index);
			
			return card;
		}
		
		public bool IsDeckEmpty()
		{
			return m_Deck.Count == 0;
		}
		
		#endregion
	}
}
