/// <summary>
/// Group a machine belongs to, looked up by MachineDefiner from its tag.
/// </summary>
public enum eMachineDefinition {
	DEFAULT,
	DEFINITION_3_2_1_SACK
}
