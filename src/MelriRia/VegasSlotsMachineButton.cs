using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A machine's tile in the Vegas free-spins machine picker: its sprite is named after the machine, and a
	/// press reports the machine.
	/// </summary>
	public class VegasSlotsMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public string machineName;
		public System.Action<string> onMachinePress;

		void Awake()
		{
			button.OnClick += onClick;
		}

		void onClick()
		{
			if (onMachinePress != null) onMachinePress(machineName);
		}
	}
}
