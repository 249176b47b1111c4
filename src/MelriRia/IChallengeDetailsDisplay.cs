using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The part of a challenge screen that shows the challenge's goal and progress.
	/// </summary>
	public interface IChallengeDetailsDisplay
	{
		void Display(ChallengeConstructorData data, SymbolSpritesDefinitions symbolSprites, string requestTag);
		GameObject getGameObject();
	}
}
