using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the expanded-wild animations: a machine's controller expands the win's wilds and calls
	/// onCompletion; the other steps do nothing unless a controller has something to set or clean.
	/// </summary>
	public abstract class WildExpandedAnimationControllerBase : MonoBehaviour
	{
		public abstract void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion);

		public virtual void SetMachineSettings(MachineSettings machineSettings) {}

		public virtual void resetAnimations() {}

		public virtual void destroyExpandedWildSymbols(int reelIndex) {}
	}
}
