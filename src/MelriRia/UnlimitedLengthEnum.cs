/*
 * Two options: AGAIN as 0 and X2 as 1.
 */
namespace MelriRia
{
    public enum UnlimitedLengthEnum {
        AGAIN,
        X2
    }
}
