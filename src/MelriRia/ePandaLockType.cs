namespace MelriRia
{
    /// <summary>
    /// Trail lock is based on level, balance or both.
    /// </summary>
    public enum ePandaLockType
    {
        LEVEL,
        BALANCE,
        COMBINED,
        LOYALTY,
    }
}
