/*
 * Spins a loading sprite for about timeout seconds, then raises onTimeout and closes its Screen.
 * The rotation tween also acts as the timer, since its iteration count is derived from timeout.
 * Destroying the object kills the tween and closes the screen as well.
 */
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class LoadingScreen : MonoBehaviour {

		public delegate void onTimeoutDelegate();
		public event onTimeoutDelegate onTimeout;

		private Screen screen = null;
		public GameObject loadingBarSprite = null;
		public tk2dTextMesh loadingLabel = null;

		public static readonly float DEFAULT_TIMEOUT = 60.0f;
		public float timeout = DEFAULT_TIMEOUT;
		public static readonly string DEFAULT_LOADING_TEXT = "Loading...";
		string loadingText = DEFAULT_LOADING_TEXT;
		public string LoadingText {
			get { return loadingText; }
			set { loadingText = value; loadingLabel.text = loadingText; }
		}

	    // Use this for initialization
		void Start() {
			screen = GetComponent<Screen>();
			startRotating();
			LoadingText = loadingText;
		}

		void startRotating() {
			float oneTurnInSeconds = 1.5f;
			var tweenConfig = new GoTweenConfig();
            var rotationProperty = new RotationTweenProperty(new Vector3(0, 0, 360), true, true);
			// With the defaults, 60 / 1.5 gives 40 full turns. The cast truncates, so a timeout of
			// 2 gives one turn and the timeout fires after 1.5 seconds.
			tweenConfig.setIterations((int)(timeout / oneTurnInSeconds));
			tweenConfig.loopType = GoLoopType.RestartFromBeginning;
			tweenConfig.addTweenProperty(rotationProperty);
			var loadingTween = new GoTween(loadingBarSprite.transform, oneTurnInSeconds, tweenConfig);
			loadingTween.setOnCompleteHandler((AbstractGoTween tween) => {
				onTimeoutReached();
			});
			Go.addTween(loadingTween);
		}

		void onTimeoutReached() {
			// Notifies onTimeout subscribers, if any.
			if (onTimeout != null)
				onTimeout();
			closeScreen();
		}

		void closeScreen() {
			// Reached both on timeout and from OnDestroy, so it can run twice. The null check
			// covers a destroy that happens before Start has assigned screen.
			Go.killAllTweensWithTarget(loadingBarSprite.transform);
			if (screen != null)
				screen.Close();
			else
				LogManager.sharedManager.LogWarnning("LoadingScreen closed without finding a screen!");
		}

		private void OnDestroy() {
			closeScreen();

			onTimeout = null;
			loadingBarSprite = null;
			loadingLabel = null;
			screen = null;
		}
	}
}
