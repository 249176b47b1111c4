/*
 * A snapshot of one machine's timed challenge, written to and read back from player preferences
 * under that machine's tag.
 */
namespace MelriRia
{
    using System;
    public class SerializedTimedChallenge
    {
        public int challengeDefintionIndex;
        public int symbolToCollectIndex;
        public DateTime lastPlayedDate;
        public DateTime endDate;
        public int spinsCount;
        public int progress;
        public long prize;
    }
}
