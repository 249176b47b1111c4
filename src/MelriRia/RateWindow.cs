/*
 * A rate prompt with rate, remind and decline buttons. Each choice reports a RATE_US_INTERACTION
 * event with its decision, sends the matching message to UniRate by name through SendMessage, then
 * closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using MergeJSON;

namespace MelriRia
{
	[RequireComponent(typeof (Screen))]
	public class RateWindow : MonoBehaviour
	{
		private Screen screen;
		public tk2dUIItem closeBtn;
		public tk2dUIItem rateBtn;
		public tk2dUIItem remindBtn;

		/// <summary>
		/// Clears the button and screen references when the component is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			this.closeBtn = null;
			this.rateBtn = null;
			this.remindBtn = null;
			this.screen = null;
		}


		// Use this for initialization
		protected void Start ()
		{
			// Start and onClose are protected so a subclass can call and reuse them. The rate
			// button reacts to OnUp and the others to OnClick; the remind button is optional.
			this.screen = this.GetComponent<Screen> ();
			this.closeBtn.OnClick += onClose;
			this.rateBtn.OnUp += onRate;
			if (this.remindBtn != null)
			{
				this.remindBtn.OnClick += onRemind;
			}
		}
		void onRate()
		{
			var param = new Dictionary<string, string>(){
				{ "decision", "rate" }
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", param);
			
			UniRate.Instance.SendMessage("UniRateUserWantToRate");
			
			this.screen.Close ();
		}
		void onRemind()
		{
			var param = new Dictionary<string, string>(){
				{ "decision", "later" }
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", param);
			
			UniRate.Instance.SendMessage("UniRateUserWantRemind");
			
			this.screen.Close ();
		}
		protected void onClose()
		{
			var param = new Dictionary<string, string>(){
				{ "decision", "decline" }
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", param);
			
			UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
			
			this.screen.Close ();
		}
	}
}
