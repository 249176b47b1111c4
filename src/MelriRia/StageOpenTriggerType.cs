/*
 * Whether a stage opened at application launch, 0, or from another stage, 1.
 */
namespace MelriRia
{
    public enum StageOpenTriggerType
    {
        OnApplicationLaunch = 0,
        OpenedFromAnotherStage = 1
    }
}
