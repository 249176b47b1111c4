/*
 * Kinds of stage data, valued 0 to 3; IStageData reports one of them.
 */
namespace MelriRia
{
    public enum eStageDataType
    {
        CHALLENGE,
        CHALLENGE_RESPONSE,
        RACE_DATA,
        USER_GIFT,
    }
}
