/*
 * Plays a stamp animation and passes its end on to a callback. The callback must be set through
 * onComplete before onFinishAnimation is called, or nothing runs.
 */
using UnityEngine;
using System;
using Stores;
using MelriRia;

namespace MelriRia {
	public class StampController : MonoBehaviour, ISymbolAnimantionController {

		private Action _onComplete;

		public void PlayAnimation() {
			GetComponent<Animator>().Play("StampStickClip");
		}

		public void onFinishAnimation() {

			if(_onComplete != null){_onComplete();}

		}

		public Action onComplete {
			get {
				return _onComplete;
			}
			set {
				_onComplete = value;
			}
		}
	}
}
