/*
 * Contract for a stage that opens and closes with completion callbacks, and is given a player, an
 * open trigger type and stage data.
 */
namespace MelriRia
{
    public interface IStage
    {
        void open(System.Action onCompletion);
        void close(System.Action onCompletion);
        void setStageTransitionButtonsEnabledStatus(bool isEnabled);
        void setPlayer(Player player);
        string getStageName();
        void setOpenTriggerType(StageOpenTriggerType openTriggerType);
        void setStageData(IStageData stageData);
        IStageData getStageData();
    }
}
