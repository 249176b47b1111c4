/*
 * Deck that can be shuffled and yields its top card.
 */
namespace MelriRia
{
    public interface IVideoPokerDeck
    {
        VideoPokerCard Top();
        void Shuffle();
    }
}
