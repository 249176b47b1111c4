/*
 * A rate prompt with a second close button that declines the prompt exactly as the first one does.
 */
using UnityEngine;
using MelriRia;
using MergeJSON;

namespace MelriRia
{
	public class RateWindowWithTwoCloseButtons : RateWindow
	{
		public tk2dUIItem secondCloseBtn;

		private void Start ()
		{
			// base.Start wires the inherited buttons before the extra one is added.
			base.Start ();
			secondCloseBtn.OnClick += onClose;
		}
	}
}
