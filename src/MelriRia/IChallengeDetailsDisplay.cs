using UnityEngine;

namespace MelriRia
{
	// The part of a challenge screen that shows the challenge's goal and progress.
	public interface IChallengeDetailsDisplay
	{
		void Display(ChallengeConstructorData data, SymbolSpritesDefinitions symbolSprites, string requestTag);
		GameObject getGameObject();
	}
}
