using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A line effect that travels along points, one segment per given time, and reports its end.
	/// </summary>
	public interface IAnimatedLineDrawer
	{
		event AnimationComplete onAnimationComplete;

		void SetMovementPoints(Vector3[] points);

		void SetMovementSpeedPerSegment(float speedPerSegment);

		void SetColor(Color color);

		void startMoving();

		void FinishMovementNow();
	}
}
