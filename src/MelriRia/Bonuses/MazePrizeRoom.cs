/*
 * Plays a prize-chest reveal in a maze room. Opening the chest stores the score, sets the "+score"
 * label and starts a timed sequence. The sequence plays a score-pitched win sound, swaps the
 * diamond for the label with a particle burst, then calls onTouchChest.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Random = UnityEngine.Random;

namespace MelriRia.Bonuses
{
	public class MazePrizeRoom : MazeRoom 
	{
		public AudioClip DoorClip;

		public GameObject Diamond;

		public ParticleSystem poofSystem;

		public tk2dTextMesh textMesh;

		public AudioClip winClip;

		AudioSource sourceForWinSound;

		int scoreToDisplay;

		public override void OpenChest(int score)
		{	
			scoreToDisplay = score;
			
			base.OpenChest(score);
			
			SoundManager.sharedManager().playEffect(DoorClip, (Action)null);
			
			textMesh.text = "+" + score;
			
			StartCoroutine(EndRoutine());
			
			Debug.Log("Display Chest With Score:" + score);
		}

		private IEnumerator EndRoutine()
		{
			yield return new WaitForSeconds(2.0f);

			float minPitch = 0.9f;
			float maxPitch = 1.1f;
			
			// Pitch scales linearly from 0.9 at score 0, so 300 gives 0.9 + 0.5 × 0.2 = 1.0. It
			// isn't clamped, so scores above 600 exceed 1.1.
			float pitchByScore = minPitch + ((float)scoreToDisplay / 600.0f) * (maxPitch - minPitch);
			
			sourceForWinSound = SoundManager.sharedManager().playEffectFromClip(winClip, pitchByScore);
			
			yield return new WaitForSeconds(2.0f);
			
			poofSystem.Play();
			
			Diamond.SetActive(false);
			this.textMesh.gameObject.SetActive(true);
			
			yield return new WaitForSeconds(0.3f);
			
			this.onTouchChest();
		}

		private void OnDisable()
		{
			// sourceForWinSound is only assigned after the first two-second wait, so an earlier
			// disable passes whatever it last held.
			SoundManager.sharedManager().StopEffect(sourceForWinSound);
		}
	}
}
