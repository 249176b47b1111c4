using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace MelriRia.Tests
{
	// The machine stage opened from the lobby and played from its GUI.
	public class MachineTests : MachineStageTest
	{
		static long Shown(GameObject label) => Shown(label.GetComponent<tk2dTextMesh>());
		static long Shown(tk2dTextMesh label) => long.Parse(label.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

		[Fact]
		public void ASpinPressedOnTheGuiChargesTheTaxedBetShowsItsResultToTheEndAndPaysTheWin()
		{
			OpenMachine("arabianpandaslots", settings => { settings.data.featureTaxPercentage = 0.5; settings.data.hasReelSpinSound = true; });
			int audioSources = Object.FindObjectsOfType<AudioSource>().Length;

			// The bet steps through level 1's bets, stops at both ends, and max bet goes to the top; the total is the
			// bet on 20 lines with the tax.
			var bets = new List<long> { Shown(gui.betLabel) };
			var presses = new[] { gui.betDownButton, gui.betUpButton, gui.betUpButton, gui.betUpButton, gui.betUpButton, gui.betDownButton, gui.betDownButton, gui.betDownButton, gui.maxBetButton };
			foreach (tk2dUIItem button in presses)
			{
				button.SimulateClick();
				bets.Add(Shown(gui.betLabel));
			}
			Assert.Equal(new long[] { 1, 1, 5, 10, 20, 20, 10, 5, 1, 20 }, bets);
			Assert.Equal(600, Shown(gui.totalBetLabel));
			gui.betDownButton.SimulateClick();
			gui.betDownButton.SimulateClick();
			Assert.Equal(150, Shown(gui.totalBetLabel));

			// Spins until one wins: each charges 150 and pays its win, the controls stay locked until the result has been shown;
			// a level reached on the way shows its screen, whose close pays the level's bonus.
			long won = 0, levelBonus = 0;
			for (int spin = 0; won == 0; spin++)
			{
				Assert.True(spin < 10, "no spin won");
				long balance = player.getBalance();
				gui.spinButton.UIButton.SimulateClick();
				Assert.False(gui.betUpButton.enabled);
				Assert.True(RunUntil(() => gui.betUpButton.enabled || Object.FindObjectOfType<LevelUpScreen>() != null));
				LevelUpScreen levelUp = Object.FindObjectOfType<LevelUpScreen>();
				long bonus = 0;
				if (levelUp != null)
				{
					Assert.Equal(2, Shown(levelUp.transform.Find("m_LevelTextObject").gameObject));
					bonus = Shown(levelUp.transform.Find("m_BonusTextObject").gameObject);
					levelUp.closeButton.SimulateClick();
					levelBonus += bonus;
				}
				Assert.True(RunUntil(() => gui.betUpButton.enabled));
				won = Shown(gui.winLabelObject);
				Assert.Equal(balance - 150 + won + bonus, player.getBalance());
				Assert.True(RunUntil(() => Shown(gui.balanceLabelObject) == player.getBalance()));
			}
			Assert.Equal(2, player.getLevel());
			Assert.True(levelBonus > 0);
			Settle();
			// Each spin's looped reel sound is gone once it stops.
			Assert.Equal(audioSources, Object.FindObjectsOfType<AudioSource>().Length);
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}

		[Fact]
		public void AFlyingSackPressedAsSoonAsItShowsClosesAndTheSpinEnds()
		{
			// The machine's "flyingSackScreen" prefab: a screen with the sack's button, its path, particles and coin.
			GameObject sackPrefab = Prefab("arabianpandaslots/flyingSackScreen");
			sackPrefab.AddComponent<Screen>();
			EmperorFlyingSack prefabSack = Parts(sackPrefab.AddComponent<EmperorFlyingSack>());
			prefabSack.m_SackObject.AddComponent<tk2dUIItem>();
			prefabSack.sackPath.nodes.AddRange(new[] { new Vector3(-500, 0), new Vector3(0, 200), new Vector3(500, 0) });
			OpenMachine("arabianpandaslots", settings =>
			{
				settings.data.enableFlyingSack = true;
				settings.data.flyingSackOdds._DEFAULT_ODDS_FLYING_SACK = 1;
				settings.data.flyingSackOdds._DEFAULT_SPINS_BETWEEEN_FLYING_SACK = 0;
			});

			// The spin offers the sack; pressed before it starts flying, it still closes and the spin ends.
			gui.spinButton.UIButton.SimulateClick();
			Assert.True(RunUntil(() => Object.FindObjectOfType<EmperorFlyingSack>() != null));
			EmperorFlyingSack sack = Object.FindObjectOfType<EmperorFlyingSack>();
			sack.m_SackObject.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(RunUntil(() => gui.betUpButton.enabled || Object.FindObjectOfType<LevelUpScreen>() != null));
			Object.FindObjectOfType<LevelUpScreen>()?.closeButton.SimulateClick();
			Assert.True(RunUntil(() => gui.betUpButton.enabled));
			Assert.True(RunUntil(() => sack == null));
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}

		[Fact]
		public void AChallengeMachinesWinningSpinPaysItsMilestoneAndSavesIt()
		{
			// The trail's challenge screens as their prefabs hold them.
			Parts(Prefab("ChallengeProgressBarPrefab").AddComponent<PandaChallengeProgressBarAnimator>());
			GameObject openScreen = Prefab("ChallengeOpenScreen");
			openScreen.AddComponent<Screen>();
			Parts(openScreen.AddComponent<ChallengeOpenScreen>());
			Parts(Child(openScreen, "details").AddComponent<ChallengeDetailsDisplay>());
			GameObject completeScreen = Prefab("ChallengeCompleteScreen");
			completeScreen.AddComponent<Screen>();
			PandaChallengeCompleteScreen complete = Parts(completeScreen.AddComponent<PandaChallengeCompleteScreen>());
			Field<GameObject>(complete, "m_CahllengeCompleteObject").AddComponent<MaterialAnimator>();
			foreach (string star in new[] { "m_TargetOneStarObject", "m_TargetTwoStarObject", "m_TargetThreeStarObject" })
			{
				Field<GameObject>(complete, star).AddComponent<tk2dSprite>();
				Field<GameObject>(complete, star).AddComponent<tk2dSpriteAnimator>();
				Field<GameObject>(complete, star).AddComponent<ParticleSystem>();
			}

			// Opened from the trail with its challenge: win 1, 2 and 3 spins.
			var data = new ChallengeConstructorData("c", eChallengeType.WINNING_SPINS_CHALLENGE, "Win spins", "info") { lobbyTag = "L" };
			data.targetMilestones = new[] { 1, 2, 3 }.Select((target, i) => new ChallengeConstructorData.ChallengeTargetMilestone { target = target, reward = i }).ToArray();
			OpenMachine("arabianpandaslots", null, data);
			ChallengeOpenScreen open = Object.FindObjectOfType<ChallengeOpenScreen>();
			Assert.Equal("0/3", open.GetComponentInChildren<ChallengeDetailsDisplay>().progressTextObject.GetComponent<tk2dTextMesh>().text);
			open.goButton.SimulateClick();

			// Losing spins move nothing; the first winning one pays the first milestone's reward with its win, saves
			// the progress, reports it and shows the completed milestone.
			for (long won = 0; won == 0; )
			{
				long balance = player.getBalance();
				gui.spinButton.UIButton.SimulateClick();
				Assert.True(RunUntil(() => gui.betUpButton.enabled || Object.FindObjectOfType<PandaChallengeCompleteScreen>() != null));
				won = Shown(gui.winLabelObject);
				long reward = won > 0 ? ChallengeManager.CalculateReward(0, 0, player, 1f) : 0;
				Assert.Equal(balance - 20 + won + reward, player.getBalance());
			}
			PandaChallengeCompleteScreen shown = Object.FindObjectOfType<PandaChallengeCompleteScreen>();
			Assert.Equal("Win spins", Field<GameObject>(shown, "m_TitleTextObject").GetComponent<tk2dTextMesh>().text);
			Assert.Equal((1, false), (new ChallengeSavedStateController(null).GetChallengeState("c").accumulated, new ChallengeSavedStateController(null).GetChallengeState("c").complete));
			Settle();
			Assert.Equal("1", Assert.Single(server.Received("trailplayerinformation"))["score"]);
			EngineLoop.RunSeconds(5);
			Field<tk2dUIItem>(shown, "m_ResumeButton").SimulateClick();
			Assert.True(RunUntil(() => gui.betUpButton.enabled));
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}
	}
}
