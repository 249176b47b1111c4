namespace MelriRia
{
    /// <summary>
    /// Trail lock is based on level, balance, both, or loyalty.
    /// </summary>
    public enum ePandaLockType
    {
        LEVEL,
        BALANCE,
        COMBINED,
        LOYALTY,
    }
}
