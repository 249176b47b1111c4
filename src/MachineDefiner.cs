/*
 * Finds the definition for a machine tag by checking which tag group contains it; "birdsslots"
 * gives DEFINITION_3_2_1_SACK and any other tag gives DEFAULT.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MachineDefiner
{
	public static List<string> threeTwoOneMachines = new List<string>(){ "birdsslots" };

	public static Dictionary<List<string>, eMachineDefinition> machineGroupToMachineDefinitionDictionary = new Dictionary<List<string>, eMachineDefinition>()
	{
		{ threeTwoOneMachines, eMachineDefinition.DEFINITION_3_2_1_SACK }
	};

	public static eMachineDefinition getMachineDefinition(string machineTag)
	{
		// The keys are lists, so each group is scanned with Contains instead of indexing the
		// dictionary.
		foreach (KeyValuePair<List<string>, eMachineDefinition> pair in machineGroupToMachineDefinitionDictionary)
		{
			if (pair.Key.Contains(machineTag))
			{
				return pair.Value;
			}
		}
		return eMachineDefinition.DEFAULT;
	}
}
