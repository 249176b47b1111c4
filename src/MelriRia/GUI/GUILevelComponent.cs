/*
 * Plain helper that writes the level number and the progress toward the next level into a tk2d
 * progress bar and text labels.
 */
using UnityEngine;

namespace MelriRia.GUI
{
	public class GUILevelComponent
	{

		public tk2dUIProgressBar scoreProgressBar;
		public ITextComponent levelLabel;
		public ITextComponent scoreLabel;

		public GUILevelComponent (tk2dUIProgressBar scoreProgressBar, ITextComponent levelLabel, ITextComponent scoreLabel)
		{
			this.scoreProgressBar = scoreProgressBar;
			this.levelLabel = levelLabel;
			this.scoreLabel = scoreLabel;
		}
		
	
		public void setScore (long score, int currentLevel)
		{
			scoreProgressBar.Value = (float)(score / LevelComponent.getLevelUpNeededScore(currentLevel));	
			scoreProgressBar.useGUILayout = true;
			
			// The percentage is capped at 100. scoreLabel may be null and is then skipped, but
			// scoreProgressBar is used without a check and must be set.
			int scorePercent = (int)Mathf.Min(100,(float)(score / LevelComponent.getLevelUpNeededScore(currentLevel) * 100d));
			if(scoreLabel!= null)
			{
				scoreLabel.text = scorePercent.ToString() + "%";
			}
		}
		
		
		
		/// <summary>
		/// levelLabel is used without a null check, so it must be provided.
		/// </summary>
		public void setLevel (int level)
		{
			levelLabel.text = level.ToString();

		}
	}
}
