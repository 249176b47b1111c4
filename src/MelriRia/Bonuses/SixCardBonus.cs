/*
 * Runs a card-picking bonus. StartBonus turns the results generator's output into a queue of card
 * results ending in END. Each touched card takes the next queued result, flips to its sprite and
 * adds its value to the animated score. An AGAIN result resets and reshuffles the cards after a
 * pause. An END result reveals the leftover faces, moves the score bar and closes the screen after
 * 4.5 s, reporting the amount StartBonus received. possibleResults holds one entry per face and
 * drops each face once it is used, so revealAll can fill untouched cards with faces not yet shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia.Bonuses  {
	
	public class SixCardBonus : AbstractBonus  {
		
		/// <summary>
		/// Point values of the four score faces; getSpriteForResult maps them to sprite slots 2 to
		/// 5, and StartBonus passes them to the generator as the allowed values.
		/// </summary>
		private const int PLUS_ONE = 25;
		private const int PLUS_THREE = 50;
		private const int PLUS_FIVE = 75;
		private const int PLUS_TEN = 125;
		
		
		/// <summary>
		/// Counts cards flipped since the last reset; redoAll counts it back down as reset
		/// animations finish.
		/// </summary>
		private int cardRevealed = 0;
		
		private int score = 0;

		private int displayedScore = 0;
		/// <summary>
		/// The setter rewrites scoreText, which lets the int tween in addToScore animate the label
		/// through this property name.
		/// </summary>
		public int displayedScoreProp  {
			get  {
				return displayedScore; 
			}
			set  {
				displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value); 
			}
		}
		
		
		
		//Result of bonus game
		private Queue<CardData> bonusGameResult;
		
		//Available results for bonus game
		private List<CardData> possibleResults;
		
		//Possible sprites
		public List<Sprite> cardSprites;
		
		//Cached card list
		private List<AbstractGameCard> cardsList;
		
		public AudioClip bgMusic;

		private Screen screen;
		
		private void Start()  {	
			screen = this.GetComponent<Screen>();

			//Set possible toggled results
			setPossibleResults();

			SoundManager.sharedManager().crossInBackgroundMusic(bgMusic);

			//Cache card list
			cardsList = new List<AbstractGameCard>();
			// Each card gets the shared sprite list and reports touches to onCardTouch.
			var cards = gameObject.GetComponentsInChildren<AbstractGameCard>();

			cardsList.AddRange(cards);
			foreach(var card in cards)  {
				card.sprites = cardSprites;
				card.onCardTouch += onCardTouch;
			}
		}


		//Set the full set of possible results
		private void setPossibleResults() {
			// Rebuilt from scratch on every reset with six faces: four scores, one AGAIN and one
			// END.
			possibleResults = new List<CardData>();
			possibleResults.Add(new CardData(PLUS_ONE, CardType.SCORE));
			possibleResults.Add(new CardData(PLUS_THREE, CardType.SCORE));
			possibleResults.Add(new CardData(PLUS_FIVE, CardType.SCORE));
			possibleResults.Add(new CardData(PLUS_TEN, CardType.SCORE));
			possibleResults.Add(new CardData(0, CardType.AGAIN));
			possibleResults.Add(new CardData(0, CardType.END));
		}



		//Fires when a card is touched: takes the next result and flips the card
		//When the flip ends the score is added and AGAIN or END results are handled
		private void onCardTouch(object sender, System.EventArgs args) {
			var go = (GameCard)sender;
			// An empty queue yields an END card, so touching past the generated results ends the
			// game.
			var result = getNextResult(true);
			
			cardRevealed++;
			
			var sprite = getSpriteForResult(result);
			// Marked before the flip so revealAll skips this card.
			go.wasRevealed = true;
			go.startFlip(result, sprite, 
				() =>  {
					// Cards stay disabled for the whole flip; they are re-enabled here and then
					// disabled again by Redo or End when the result calls for it.
					Enable();
					//Add to score
					var score = result.winAmount;
					addToScore(score);

					if(result.type == CardType.AGAIN)  {
						Redo();
					} else if(result.type == CardType.END)  {
						End ();
					}
				}
			);
			
			// Runs right after the flip starts, blocking further touches until the flip callback
			// above.
			Disable();
		}
		
		private void Enable()  {
			foreach(var card in cardsList)  {
				card.Enable();
			}
		}
		
		private void Disable()  {
			foreach(var card in cardsList) {
				card.Disable ();
			}
		}
		
		//Called when an END card is revealed
		//All of the remaining cards will be revealed
		//Score bar will be scaled up and moved towards the middle of the screen
		private void End () {
			Disable();
			revealAll ();
			displayScoreBar ();
			StartCoroutine (EndRoutine ());
		}
		
		
		/// <summary>
		/// Waits 4.5 s, longer than the 3 s score-bar tween, before crossfading to the spin sound
		/// and closing.
		/// </summary>
		private IEnumerator EndRoutine() {
			yield return new WaitForSeconds(4.5f);

			SoundManager.sharedManager().crossInSpinSound();
			screen.Close(() => {
				// Reports finalWinAmount, the amount passed to StartBonus, not the score added up
				// from the cards.
				OnBonusEnd.Invoke(finalWinAmount);
			});

		}
		
		//Called when an AGAIN card is revealed
		private void Redo () {
			Disable ();
			StartCoroutine (RedoRoutine ());
		}
		
		//After one second reset all cards and start shuffle animation
		private IEnumerator RedoRoutine() {
			yield return new WaitForSeconds (1f);
			redoAll (() => {
				StartCoroutine(OnRedoEnd());
			});
		}
		
		//Reset the cards, set new results and start the shuffle animation
		private IEnumerator OnRedoEnd() {
			foreach (var card in cardsList) {
				card.Reset ();
			}
			
			setPossibleResults ();
			Disable ();
			// Cards stay disabled until endShuffleAnimation re-enables them.
			animator.SetTrigger("startShuffleAnimation"); 			//will start shuffle animation
			yield return null;
		}
		
		public void endShuffleAnimation() {
			Enable();
		}
		
		public Animator animator;
		
		
		public GameObject scoreBar;

		public void displayScoreBar() {
			var instructionConfig = new GoTweenConfig ();
			instructionConfig.setEaseType(GoEaseType.ExpoInOut);
			
			// Moves the bar to (0, -175, -1) and scales it to 1.2 over 3 s with expo easing; the
			// false flags make both targets absolute rather than relative.
			PositionTweenProperty position = new PositionTweenProperty(new Vector3 (0, -175, -1), false, true);
			ScaleTweenProperty scale = new ScaleTweenProperty(new Vector3 (1.2f, 1.2f, 1f), false);
			instructionConfig.addTweenProperty(position);
			instructionConfig.addTweenProperty(scale);

			var scoreTween = new GoTween(scoreBar.transform, 3, instructionConfig);
			Go.addTween(scoreTween);
		}
		
		private void redoAll(System.Action onRevealEnd) {
			foreach(var card in cardsList)  {
				card.displayReset(() => {
					cardRevealed--;
					// Each finished reset decrements the counter, and onRevealEnd fires once the
					// counter is at or below zero, e.g. on the second finished reset when two
					// cards were revealed.
					if(cardRevealed <= 0)  {
						onRevealEnd();
					}
				});
			}
		}
		
		private void addToScore(int score) {
			this.score += score;

			// Killing the running tween lets a new total restart the count from the value
			// currently shown, e.g. 25 shown plus 50 tweens the label from 25 to 75 over 1 s.
			Go.killAllTweensWithTarget (this);
			var instructionConfig = new GoTweenConfig ();
			instructionConfig.setEaseType(GoEaseType.ExpoInOut);
			
			IntTweenProperty displayedScoreTween = new IntTweenProperty("displayedScoreProp", this.score);
			instructionConfig.addTweenProperty(displayedScoreTween);
			var scoreTween = new GoTween(this, 1, instructionConfig, 
			                             tween => {
											// Writes the backing field directly, so the label
											// keeps the text written by the last tween step.
											displayedScore = this.score;
			                             }
			                             );
			Go.addTween(scoreTween);
		}
		
		private CardData getNextResult(bool takeFromRealResult) {
			CardData result;
			if(takeFromRealResult)  {
				if(0 < bonusGameResult.Count)
					result = bonusGameResult.Dequeue();
				else
					result = new CardData(0, CardType.END);
			}  else {
				// Fake draws for revealAll take the first face still unused.
				result = possibleResults[0];
			}
			
			//Remove toggled result
			var resultToRemove = possibleResults.Find(data => data.type == result.type && data.winAmount == result.winAmount);
			possibleResults.Remove(resultToRemove);
			return result;
		}
		
		private Sprite getSpriteForResult(CardData cardData) {
			// Sprite slots: 0 AGAIN, 1 END, and 2 to 5 for 25, 50, 75 and any other amount.
			if(cardData.type == CardType.AGAIN)
				return cardSprites[0];
			else if(cardData.type == CardType.END)
				return cardSprites[1];
			else if(cardData.winAmount == PLUS_ONE)
				return cardSprites[2];
			else if(cardData.winAmount == PLUS_THREE)
				return cardSprites[3];
			else if(cardData.winAmount == PLUS_FIVE)
				return cardSprites[4];
			else 
				return cardSprites[5];
		}

		public void revealAll() {
			foreach(GameCard card in cardsList)  {
				if(!card.wasRevealed)  {
					// With a null result and callback, the card only shows the sprite, with no
					// scoring or AGAIN/END handling.
					card.startFlip(null, getSpriteForResult (getNextResult (false)), null);
				}
			}
			
		}
		
		private int finalWinAmount;

		public tk2dTextMesh scoreText;

		public System.Action<int> OnBonusEnd;

		private readonly int NUMBER_OF_CARDS_ON_SCREEN = 6;

		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd) {
			finalWinAmount = scoreAmount;
			OnBonusEnd = onBonusEnd;
			cardRevealed = 0;
			
			Debug.Log("Display bonus score:" + scoreAmount);
			
			var generator = (UnlimitedLengthWithInventoryBonusResultsGenerator) BonusResultsGeneratorFactory
				.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
			
			var scores = new List<int>();
			scores.Add(PLUS_ONE);
			scores.Add(PLUS_THREE);
			scores.Add(PLUS_FIVE);
			scores.Add(PLUS_TEN);
			
			var bonusResult = generator.GenerateBonusResult(scoreAmount, scores);
			
			var bonusGameResult = new Queue<CardData>();
			// Only Value entries and the AGAIN enum value are kept; any other entry is skipped.
			for(var i = 0; i < bonusResult.Count; i++) {
				var bonusResultEntry = bonusResult[i];
				if(bonusResultEntry.EntryType == BonusEntryType.Value)  {
					bonusGameResult.Enqueue(new CardData((int)bonusResultEntry.EntryValue, CardType.SCORE));
				} else if(bonusResultEntry.EntryType == BonusEntryType.EnumValue && (UnlimitedLengthEnum)bonusResultEntry.EntryValue == UnlimitedLengthEnum.AGAIN)  {
					bonusGameResult.Enqueue(new CardData(0, CardType.AGAIN));
				}
			}
			// END is always last, so the game finishes after the generated results even when the
			// generator supplies no END.
			bonusGameResult.Enqueue(new CardData(0, CardType.END));
			
			StartGameWithResult(bonusGameResult);
		}

		
		public void StartGameWithResult(Queue<CardData> bonusGameResult) {
			// Replaces the queue that getNextResult draws from.
			this.bonusGameResult = bonusGameResult;
		}
	}
}
