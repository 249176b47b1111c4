using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The challenge details part of the challenge screens: the title, the goal, the progress toward
	/// the challenge's target, and for a symbol collection the symbol to collect, drawn from the
	/// machine's symbol sprites.
	/// </summary>
	public class ChallengeDetailsDisplay : MonoBehaviour, IChallengeDetailsDisplay
	{
		public GameObject titleTextObject;
		public GameObject infoTextObject;
		public GameObject progressTextObject;
		public tk2dSprite symbolSprite;

		public void Display(ChallengeConstructorData data, SymbolSpritesDefinitions symbolSprites, string requestTag)
		{
			text(titleTextObject).text = data.title;
			text(infoTextObject).text = data.info;
			text(progressTextObject).text = Mathf.Min(data.accumulated, data.target) + "/" + data.target;
			symbolSprite.gameObject.SetActive(data.ChallengeType == eChallengeType.SYMBOL_COLLECTION_CHALLENGE);
			if (data.ChallengeType == eChallengeType.SYMBOL_COLLECTION_CHALLENGE)
			{
				symbolSprite.SetSprite(symbolSprites.GetSymbolSpriteNames(data.symbolToCollect)[0]);
			}
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		private static ITextComponent text(GameObject textObject)
		{
			return (ITextComponent)textObject.GetComponent(typeof(ITextComponent));
		}
	}
}
