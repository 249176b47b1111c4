/*
 * Base MonoBehaviour for IStage stages. Opening, closing, button toggling and trigger type do
 * nothing by default, and the back-button hook returns false. The stage data slot is the only
 * state it keeps.
 */
using System;
using UnityEngine;
namespace MelriRia
{
	public abstract class AbstractStage : MonoBehaviour, IStage {

		protected IStageData stageData;

		public virtual void open(Action onCompletion) {}

		public virtual void close(Action onCompletion) {}

	    public virtual void setStageTransitionButtonsEnabledStatus(bool isEnabled) {}

		/// <summary>
		/// Concrete stages must override setPlayer and getStageName, because these base versions
		/// throw NotImplementedException.
		/// </summary>
		public virtual void setPlayer (Player player) { throw new NotImplementedException(); }

		public virtual string getStageName() { throw new NotImplementedException(); }

		public virtual void setOpenTriggerType(StageOpenTriggerType openTriggerType) {}

		public virtual void setStageData(IStageData data)
		{
			this.stageData = data;
		}

		public virtual IStageData getStageData()
		{
			return this.stageData;
		}

		public virtual bool OnBackButtonPress()
		{
			return false;
		}
	}
}
