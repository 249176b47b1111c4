using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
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
			OpenMachine("arabianpandaslots", settings => settings.data.featureTaxPercentage = 0.5);

			// The bet steps through level 1's bets and stops at both ends; the total is the bet on 20 lines with the tax.
			var bets = new List<long>();
			gui.betDownButton.SimulateClick();
			bets.Add(Shown(gui.betLabel));
			for (int i = 0; i < 4; i++)
			{
				gui.betUpButton.SimulateClick();
				bets.Add(Shown(gui.betLabel));
			}
			Assert.Equal(new long[] { 1, 5, 10, 20, 20 }, bets);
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
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}
	}
}
