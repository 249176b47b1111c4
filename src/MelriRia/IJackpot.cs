namespace MelriRia {
    /// <summary>
    /// Jackpot payout depends on the number of matching symbols.
    /// </summary>
    public interface IJackpot {
        long getWinAmountByNumOfMatches(int numberOfMatches);

        eJackpotType JackpotType { get; }

        bool shouldDisplayJackpotWinScreen { get; }

        /// <summary>
        /// Called on each spin so the jackpot can update its state.
        /// </summary>
        void onSpin();
    }
}
