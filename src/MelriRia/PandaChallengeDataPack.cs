namespace MelriRia
{
    /// <summary>
    /// A trail challenge's saved progress, as TrailData reads it back.
    /// </summary>
    public class PandaChallengeDataPack
    {
        public int accumulated;
    }
}
