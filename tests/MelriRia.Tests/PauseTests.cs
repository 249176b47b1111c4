/*
 * Checks that PauseManager holds back coroutine timing while any caller's pause is in place, using
 * a ticker that counts one tick per second of game time.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class PauseTests : EngineTest
	{
		class Ticker : MonoBehaviour
		{
			public int ticks;
			public IEnumerator Tick()
			{
				while (true)
				{
					yield return new WaitForSeconds(1f);
					ticks++;
				}
			}
		}

		[Fact]
		public void PauseFreezesGameTimeUntilEveryPauserHasUnpaused()
		{
			var ticker = new GameObject("ticker").AddComponent<Ticker>();
			ticker.StartCoroutine(ticker.Tick());
			var pause = PauseManager.sharedManager();

			pause.Pause(PauseManager.PAUSE_CALLER_FB);
			pause.Pause(PauseManager.PAUSE_CALLER_CB);
			// A second pause from the same caller adds nothing: one UnPause below releases it
			// while the FB caller's pause still holds.
			pause.Pause(PauseManager.PAUSE_CALLER_CB);
			EngineLoop.RunSeconds(3f);
			Assert.Equal(0, ticker.ticks);

			pause.UnPause(PauseManager.PAUSE_CALLER_CB);
			Assert.True(pause.isPaused);
			pause.UnPause(PauseManager.PAUSE_CALLER_FB);
			Assert.False(pause.isPaused);
			EngineLoop.RunSeconds(2.5f);
			// 2.5 s after the last unpause gives 2 ticks, so the 3 paused seconds added none.
			Assert.Equal(2, ticker.ticks);
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message == PauseManager.PAUSE_CALLER_FB + " has unpaused the game.");
		}
	}
}
