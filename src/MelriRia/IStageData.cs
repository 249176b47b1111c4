/*
 * Stage payload that reports its kind as an eStageDataType value.
 */
namespace MelriRia
{
    public interface IStageData
    {
        eStageDataType getStageDataType();
    }
}
