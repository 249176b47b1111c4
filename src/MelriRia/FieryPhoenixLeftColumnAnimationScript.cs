using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The fiery phoenix left column: a golden frame over the first reel, then the respin numbers
	/// run down it one by one, and at the end the sequence fades out.
	/// </summary>
	public class FieryPhoenixLeftColumnAnimationScript : MonoBehaviour
	{
		public GameObject goldenFrame;
		public TMPro.TextMeshPro numberText;
		public float frameDuration = 0.5f;
		public float numberDuration = 0.2f;

		private ReelSystem m_ReelSystem;

		public void setReelSystemForAnimation(ReelSystem reelSystem)
		{
			m_ReelSystem = reelSystem;
		}

		public IEnumerator runGoldenFrameAnimation()
		{
			goldenFrame.SetActive(true);
			goldenFrame.transform.localScale = Vector3.zero;
			Go.addTween(goldenFrame.transform.scaleTo(frameDuration, Vector3.one));
			yield return new WaitForSeconds(frameDuration);
		}

		public IEnumerator startNumbersAnimation(int[] numbers)
		{
			foreach (int number in numbers)
			{
				numberText.text = number.ToString();
				yield return new WaitForSeconds(numberDuration);
			}
		}

		public IEnumerator endNumberSequenceAnimation()
		{
			Go.addTween(numberText.Fade(frameDuration, 0f));
			Go.addTween(goldenFrame.transform.scaleTo(frameDuration, Vector3.zero));
			yield return new WaitForSeconds(frameDuration);
			goldenFrame.SetActive(false);
		}
	}
}
