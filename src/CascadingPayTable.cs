using MelriRia;

/// <summary>
/// Pay table of a cascading machine. Cascades and match-any counts can exceed the table, so a
/// count beyond its last entry pays that last entry.
/// </summary>
public class CascadingPayTable : PayTable {
	public CascadingPayTable(MachineSettings machineSettings, bool isFreeSpin) : base(machineSettings, isFreeSpin) {
	}

	protected override int getIndex(int length, int count) {
		return count > length ? length - 1 : count - 1;
	}
}
