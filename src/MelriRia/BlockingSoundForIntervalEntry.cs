using System;

namespace MelriRia
{
    /// <summary>
    /// A sound effect tag that may not play again until secondsInterval has passed since lastPlayed.
    /// </summary>
    public class BlockingSoundForIntervalEntry
    {
        public string effectTag;
        public float secondsInterval;
        public DateTime lastPlayed;

        public BlockingSoundForIntervalEntry(string effectTag, float secondsInterval)
        {
            this.effectTag = effectTag;
            this.secondsInterval = secondsInterval;
            lastPlayed = DateTime.Now;
        }
    }
}
