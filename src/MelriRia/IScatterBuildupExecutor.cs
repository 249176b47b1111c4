/*
 * Scatter build-up effects initialised with settings and a line drawer, started per reel with an
 * int stage and float duration, and stoppable.
 */
namespace MelriRia {
    public interface IScatterBuildupExecutor {
        void StopPreviousBuildups();
        void StartScatterBuildup(Reel reel, int scatterStage, float duration);
        void Init(MachineSettings settings, LineDrawer m_LineDrawer);
    }
}
