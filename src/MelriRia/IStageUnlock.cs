/*
 * Contract to change the current stage by name, and to reset.
 */
namespace MelriRia
{
    public interface IStageUnlock
    {
        void ChangeStage(string stageName);
        void Reset();
    }
}
