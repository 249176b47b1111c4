using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The purple shine over a fiery phoenix sticky symbol: fades in on start and out on end.
	/// </summary>
	public class FieryPhoenixPurpleShineScript : MonoBehaviour
	{
		public SpriteRenderer shine;
		public float fadeDuration = 0.5f;

		public void startAnimation()
		{
			shine.color = new Color(1f, 1f, 1f, 0f);
			Go.addTween(shine.Fade(fadeDuration, 1f));
		}

		public void endAnimation()
		{
			Go.addTween(shine.Fade(fadeDuration, 0f));
		}
	}
}
