/*
 * Base component that lists the asset names a stage needs. Every list property throws
 * NotImplementedException unless a subclass overrides it, so a caller may read only the lists its
 * concrete subclass supplies.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace MelriRia
{
	public abstract class AbstractStageSetting : MonoBehaviour, IStageSettings {


		public virtual List<string> requiredPrefabs
		{
			get { throw new NotImplementedException(); }
		}

		public virtual List<string> requiredSounds
		{
			get { throw new NotImplementedException(); }
		}

		public virtual List<string> requiredTextAssets
		{
			get { throw new NotImplementedException(); }
		}

		public virtual List<string> extraPrefabs
		{
			get { throw new NotImplementedException(); }
		}

		public virtual List<string> extraSounds
		{
			get { throw new NotImplementedException(); }
		}

		public virtual List<string> requiredScenes
		{
			get { throw new NotImplementedException(); }
		}
	}
}
