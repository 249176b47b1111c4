namespace MelriRia
{
    /// <summary>
    /// Context passed to a machine stage; it has one value.
    /// </summary>
    public enum MachineStageDataContext
    {
        EXIT_MACHINE,
    }
}
