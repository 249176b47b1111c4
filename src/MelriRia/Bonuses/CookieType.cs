/*
 * Three cookie outcomes, SCORE, VIP and END, valued 0, 1 and 2.
 */
namespace MelriRia.Bonuses
{
    public enum CookieType
    {
        SCORE,
        VIP,
        END,
    }
}
