namespace MelriRia
{
    /// <summary>
    /// The fixed-option bonus a machine plays when its bonus configuration has fixedOptionBonus set.
    /// </summary>
    public enum FixedOptionBonusType
    {
        FORTUNE_FRENZY,
    }
}
