namespace MelriRia
{
    /// <summary>
    /// What a machine stage is asked stage data for: on exit, or to start the trail.
    /// </summary>
    public enum MachineStageDataContext
    {
        EXIT_MACHINE,
        START_TRAIL,
    }
}
