using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A pop-up screen: it grows in when it starts and registers with ScreenManager as the top
	/// screen (unless isTopScreen is cleared first), and Close shrinks it out, raises onClose and
	/// destroys its GameObject.
	/// </summary>
	public class Screen : MonoBehaviour
	{
		public bool isTopScreen = true;
		public float slideDuration = 0.3f;

		public event Action onFinishSlideIn;
		public event Action<Screen> onClose;

		private bool isClosing;
		private Vector3 openScale;

		void Start()
		{
			if (isClosing)
			{
				return;
			}
			if (isTopScreen)
			{
				ScreenManager.sharedManager().addTopScreen(this);
			}
			openScale = transform.localScale;
			StartCoroutine(slideIn());
		}

		void OnDestroy()
		{
			ScreenManager.sharedManager().removeTopScreen(this);
		}

		public void Close()
		{
			Close(null);
		}

		/// <summary>
		/// A second call while closing is ignored; onClosed runs after onClose.
		/// </summary>
		public void Close(Action onClosed)
		{
			if (isClosing)
			{
				return;
			}
			isClosing = true;
			ScreenManager.sharedManager().removeTopScreen(this);
			StopAllCoroutines();
			StartCoroutine(slideOut(onClosed));
		}

		private IEnumerator slideIn()
		{
			yield return scale(Vector3.zero, openScale);
			if (onFinishSlideIn != null)
			{
				onFinishSlideIn();
			}
		}

		private IEnumerator slideOut(Action onClosed)
		{
			yield return scale(transform.localScale, Vector3.zero);
			if (onClose != null)
			{
				onClose(this);
			}
			if (onClosed != null)
			{
				onClosed();
			}
			Destroy(gameObject);
		}

		private IEnumerator scale(Vector3 from, Vector3 to)
		{
			for (float t = 0; t < slideDuration; t += Time.deltaTime)
			{
				transform.localScale = Vector3.Lerp(from, to, t / slideDuration);
				yield return null;
			}
			transform.localScale = to;
		}
	}
}
