/*
 * Models one foundation pile for a single suit, built upward in value. m_CurrentValue tracks the
 * top value and starts at NONE. IsLegalMove accepts only the matching suit with the next value,
 * while attaching or detaching a card moves that value up or down as the stack pushes or pops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class Foundation
	{
		private eCardsSuit m_CardSuit;
		private Stack<SolitaireCard> m_CardsStack;
		private eCardValue m_CurrentValue;
		
		public Foundation(eCardsSuit i_CardSuit)
		{
			m_CardsStack = new Stack<SolitaireCard>();
			m_CardSuit = i_CardSuit;
			m_CurrentValue = eCardValue.NONE;
		}
		#region Functions
		
		public SolitaireCard GetTopCard()
		{
			if (m_CardsStack.Count > 0)
			{
				return m_CardsStack.Peek();
			}
			
			return null;
		}
		
		public bool IsFoundationComplete()
		{
			return m_CurrentValue == eCardValue.KING;
		}
		
		public bool IsLegalMove(SolitaireCard i_Card)
		{
			// Relies on enum arithmetic, so the first legal card is the value that follows NONE.
			return i_Card.Suit == m_CardSuit && i_Card.CardValue == m_CurrentValue + 1;
		}

		#endregion
		
		#region Interface

		public void AttachCardToPile(SolitaireCard i_Card)
		{
			m_CardsStack.Push(i_Card);
			m_CurrentValue = i_Card.CardValue;
		}
		
		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
		{
			// The new value comes from the argument, not the popped card, so the two agree only
			// when the argument is the top card.
			m_CurrentValue = i_Card.CardValue - 1;
			return (m_CardsStack.Count > 0) ? m_CardsStack.Pop() : null;
		}
		
		#endregion
	}
}
