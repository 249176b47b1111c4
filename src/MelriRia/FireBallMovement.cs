/*
 * startMoving builds one repeating tween chain over the four sides from the corner properties and
 * Speed, so those must be set before it is called. When the chain finishes, or Stop is called, the
 * chain is destroyed along with the game object.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A fireball effect that runs around a square: from the lower left corner up, across, down
	/// and back, each lap taking Speed seconds, Repetitions laps, then it removes itself.
	/// </summary>
	public class FireBallMovement : MonoBehaviour
	{
		public Vector3 LowerLeftCorner { get; set; }
		public Vector3 UpperLeftCorner { get; set; }
		public Vector3 UpperRightCorner { get; set; }
		public Vector3 LowerRightCorner { get; set; }
		public float Speed { get; set; }
		public int Repetitions { get; set; }
		public bool PlaySound { get; set; }

		private string m_ResourceRequestTag;
		private GoTweenChain m_Movement;

		public void setResourceRequestTag(string resourceRequestTag)
		{
			m_ResourceRequestTag = resourceRequestTag;
		}

		public void startMoving()
		{
			transform.position = LowerLeftCorner;
			// Each side takes a quarter of Speed: a Speed of 2 gives 0.5 seconds per side.
			float sideDuration = Speed / 4f;
			// A Repetitions value of 0 or less still runs one lap.
			m_Movement = new GoTweenChain(new GoTweenCollectionConfig().setIterations(Mathf.Max(Repetitions, 1)));
			m_Movement.append(new GoTween(transform, sideDuration, new GoTweenConfig().position(UpperLeftCorner)));
			m_Movement.append(new GoTween(transform, sideDuration, new GoTweenConfig().position(UpperRightCorner)));
			m_Movement.append(new GoTween(transform, sideDuration, new GoTweenConfig().position(LowerRightCorner)));
			m_Movement.append(new GoTween(transform, sideDuration, new GoTweenConfig().position(LowerLeftCorner)));
			m_Movement.setOnCompleteHandler(tween => Stop());
			m_Movement.play();
			if (PlaySound)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireball_sound", m_ResourceRequestTag));
			}
		}

		public void Stop()
		{
			// The null check lets Stop run before startMoving or a second time.
			if (m_Movement != null)
			{
				m_Movement.destroy();
				m_Movement = null;
			}
			Destroy(gameObject);
		}
	}
}
