using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The "StageLoader" prefab's script: covers the screen while AppEnvironment replaces the stage (downloading
	/// a lobby's bundle first when needed), then fades out, reports that its animation is done and goes away.
	/// </summary>
	public class StageLoader : MonoBehaviour, IStageLoader
	{
		[SerializeField] private float fadeOutTime = 0.5f;

		public Action onLoadingAnimationComplete { get; set; }

		public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			DontDestroyOnLoad(gameObject);
			AppEnvironment.instance.ReplaceStageAsync(stageName, openTriggerType, () => Tools.fadeOutRecursively(transform, fadeOutTime, 0f, onFadedOut));
		}

		private void onFadedOut()
		{
			if (onLoadingAnimationComplete != null)
			{
				onLoadingAnimationComplete();
			}
			Destroy(gameObject);
		}
	}
}
