namespace MelriRia
{
    /// <summary>
    /// What a stage's asset bundle holds: a slot machine or a lobby.
    /// </summary>
    public enum AssetBundleType
    {
        Machine,
        Lobby,
    }
}
