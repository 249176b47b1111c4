/*
 * A bonus round in which the player picks cards until an END result appears. StartBonus has a
 * generator split the target amount into score and AGAIN entries, appends END, and queues them.
 * Each touch takes the next queued result, reveals it on the touched card, and blocks all cards
 * until the reveal animation finishes. After that the amount is added to an animated score. AGAIN
 * resets every card after one second. END plays the cash-out sound, closes the screen after three
 * seconds, and reports the amount passed to StartBonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace MelriRia.Bonuses
{
/// <summary>
/// Start fetches this Screen component, and EndRoutine closes it to finish the bonus.
/// </summary>
[RequireComponent(typeof(Screen))]
public class TreasureHunt : AbstractBonus
{
    /// <summary>
    /// addToScore's IntTweenProperty refers to this property by name, and each step of the tween
    /// writes through the setter so the text follows the count.
    /// </summary>
    public int displayedScoreProp
    {
        get { return this.displayedScore; }
        set {
                this.displayedScore = value; 
                this.scoreText.text = Tools.getNumericFormatString (value); 
            }
    }

    private int displayedScore;
    public Action<int> OnBonusEnd;

    public AudioClip backgroundMusic;
    public AudioClip cashOut;
    public tk2dTextMesh scoreText;
    private int score;

    private Screen screen;
    public GameObject background;

    /// <summary>
    /// These amounts both fill the generator's value list and pick sprites in getSpriteForResult,
    /// so the two stay in step.
    /// </summary>
    private readonly int LOW_SCORE = 25;
    private readonly int MID_SCORE = 50;
    private readonly int HIGHT_SCORE = 75;
    private readonly int BEST_SCORE = 125;
    private readonly int NUMBER_OF_CARDS_ON_SCREEN = 5;

    private Queue<TreasureData> bonusGameResult;
    private List<TreasureData> possibleResults;
    private List<AbstractCard> cardsList;
    public List<Sprite> cardSprites;
    private int finalWinAmount;

    void Start()
    {
		if (Tools.IS_IPad() && GameConfig.data.APP_ID == "casinoslots")
        {
            background.transform.localScale = new Vector3(background.transform.localScale.x, 1.34f, 0);
        }
        screen = GetComponent<Screen>();
        setPossibleResults();
        SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
        
        cardsList = new List<AbstractCard>();
        // Every card below this object gets the shared sprite list used for spinning and the same
        // touch handler.
        AbstractCard[] cards = gameObject.GetComponentsInChildren<AbstractCard>();
        cardsList.AddRange(cards);
        foreach (var card in cards)
        {
            card.sprites = cardSprites;
            card.onCardTouch += onCardTouch;
        }
    }

    private void Redo()
    {
        Disable();
        StartCoroutine(RedoRoutine());
    }

    /// <summary>
    /// cardSprites needs at least six entries. Any score other than the three lower amounts, such
    /// as 125, maps to index 5.
    /// </summary>
    private Sprite getSpriteForResult(TreasureData treasureData)
    {
        if (treasureData.type == TreasureType.AGAIN) return cardSprites[0];
        if (treasureData.type == TreasureType.END) return cardSprites[1];
        if (treasureData.winAmount == LOW_SCORE) return cardSprites[2];
        if (treasureData.winAmount == MID_SCORE) return cardSprites[3];
        if (treasureData.winAmount == HIGHT_SCORE) return cardSprites[4];
        return cardSprites[5];
    }

    private void redoAll(Action onRevealEnd)
    {
        // Each card's callback lowers this shared count, and the last one runs onRevealEnd once.
        // With five cards, the fifth callback takes it from 1 to 0. With no cards, onRevealEnd
        // never runs.
        int cardsReveald = cardsList.Count;
        foreach (var card in cardsList)
        {
            card.displayReset(() =>
            {
                cardsReveald--;
                if (cardsReveald <= 0)
                {
                    onRevealEnd();
                }
            });
        }
    }
    
    IEnumerator RedoRoutine()
    {
       
        // The revealed AGAIN card stays on screen for one second before the reset animation
        // starts.
        yield return new WaitForSeconds(1);

        redoAll(() =>
            {
                StartCoroutine(OnRedoEnd());
            });
    }

    IEnumerator OnRedoEnd()
    {
        foreach (var card in cardsList)
        {
            // Reset clears wasRevealed, which lets the following Enable turn every button back on.
            card.Reset();
        }
        setPossibleResults();
        Enable();
        yield return null;
    }

    private void Enable()
    {
        foreach (var card in cardsList)
        {
            card.Enable();
        }
    }

    private void Disable()
    {
        foreach (var card in cardsList)
        {
            card.Disable();
        }
    }
    #region Game logic

    private void addToScore(int score)
    {
        this.score += score;
        // An unfinished count is stopped first, so the new tween starts from the value now shown
        // and runs to the updated total.
        Go.killAllTweensWithTarget(this);
        GoTweenConfig tweenConfig = new GoTweenConfig();
        tweenConfig.setEaseType(GoEaseType.ExpoIn);

        IntTweenProperty intTweenProperty = new IntTweenProperty("displayedScoreProp", this.score);
        tweenConfig.addTweenProperty(intTweenProperty);


        GoTween tween = new GoTween(this, 1f, tweenConfig, completedTween =>
            {
                // The completion sets only the field, which the last tween step has already
                // brought to the total through the setter.
                this.displayedScore = this.score;
            });
        Go.addTween(tween);
    }

    private void onCardTouch(object sender, EventArgs args)
    {
        ICard card = (ICard)sender;
        TreasureData result = getNextResult(true);
        Sprite sprite = getSpriteForResult(result);
        // Display starts the animation before Disable runs. Because Disable blocks every card, no
        // second card can be touched during a reveal. The callback re-enables only unrevealed
        // cards, and Redo or End disables them again at once. AGAIN and END add 0 to the score.
        card.Display(result, sprite, () =>
        {
            Enable();
            int winAmount = result.winAmount;
            addToScore(winAmount);
            if (result.type == TreasureType.AGAIN)
            {
                Redo();
            }
            else if (result.type == TreasureType.END)
            {
                End();
            }
        });
        Disable();
    }
    #endregion

    private void setPossibleResults()
    {
        possibleResults = new List<TreasureData>();
        possibleResults.Add(new TreasureData(LOW_SCORE, TreasureType.SCORE));
        possibleResults.Add(new TreasureData(MID_SCORE, TreasureType.SCORE));
        possibleResults.Add(new TreasureData(HIGHT_SCORE, TreasureType.SCORE));
        possibleResults.Add(new TreasureData(BEST_SCORE, TreasureType.SCORE));
        possibleResults.Add(new TreasureData(0, TreasureType.AGAIN));
        possibleResults.Add(new TreasureData(0, TreasureType.END));
    }

    private TreasureData getNextResult(bool takeFromRealResult)
    {
        // takeFromRealResult true takes the next queued result. StartBonus or StartGameWithResult
        // must have set the queue before the first touch. An empty queue produces END, so extra
        // touches still finish the game.
        TreasureData result;
        if(takeFromRealResult)
        {
            if (0 < bonusGameResult.Count)
            {
                result = bonusGameResult.Dequeue();
            }
            else
            {
                result = new TreasureData(0, TreasureType.END);
            }
        }
        else
        {
            result = possibleResults[0];
        }
        
        // The first entry with the same type and amount is removed. For a queue of 50, AGAIN, END,
        // the first touch removes the 50 entry. If no entry matches, Find returns null and nothing
        // is removed.
        TreasureData matchingResult = possibleResults.Find(data => (data.type == result.type) && (data.winAmount == result.winAmount));
        possibleResults.Remove(matchingResult);

        return result;
    }

    private void End()
    {
        Disable();
        StartCoroutine(EndRoutine());
    }

    IEnumerator EndRoutine()
    {
        SoundManager.sharedManager().playEffect(cashOut);
        yield return new WaitForSeconds(3);
        SoundManager.sharedManager().crossInSpinSound();
        // The amount reported is the one given to StartBonus, not the running score.
        screen.Close(()=>
            {
                OnBonusEnd(finalWinAmount);
            });
    }

    /// <summary>
    /// This detaches the touch handler that Start attached to each card.
    /// </summary>
    void Destroy()
    {
        foreach (var card in cardsList)
        {
            card.onCardTouch -= onCardTouch;
        }
    }

    #region Bonus Override

    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
        finalWinAmount = scoreAmount;
        OnBonusEnd = onBonusEnd;
                UnityEngine.Debug.Log ("Display bonus score:" + scoreAmount);

		UnlimitedLengthWithInventoryBonusResultsGenerator generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)
			BonusResultsGeneratorFactory.GetResultsGenerator (BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
		List<int> possibleResults = new List<int> ();
		possibleResults.Add (LOW_SCORE);
		possibleResults.Add (MID_SCORE);
		possibleResults.Add (HIGHT_SCORE);
		possibleResults.Add (BEST_SCORE);
		// Value entries become SCORE results. Of the enum entries, only AGAIN is kept. For
		// example, entries of 50, AGAIN and 75 give the queue 50, AGAIN, 75, END.
		List<BonusResultEntry> bonusResults = generator.GenerateBonusResult (scoreAmount, possibleResults);

		Queue<TreasureData> gameResults = new Queue<TreasureData> ();
		for (int i = 0; i < bonusResults.Count; i++) {
			BonusResultEntry result = bonusResults [i];
			if (result.EntryType == BonusEntryType.Value) {
				gameResults.Enqueue(new TreasureData((int)result.EntryValue, TreasureType.SCORE));
			}else if (result.EntryType == BonusEntryType.EnumValue) {
                if ((UnlimitedLengthEnum)result.EntryValue == UnlimitedLengthEnum.AGAIN)
                {
                    gameResults.Enqueue(new TreasureData(0, TreasureType.AGAIN));
                }
			}
		}
        // END is always the last queued result, and getNextResult also makes an END when the queue
        // runs out.
        gameResults.Enqueue(new TreasureData(0, TreasureType.END));
		StartGameWithResult (gameResults);
    }

    #endregion

    /// <summary>
    /// This replaces any earlier queue, so results can also be given directly instead of through
    /// StartBonus.
    /// </summary>
    public void StartGameWithResult(Queue<TreasureData> bonusGameResult)
    {
        this.bonusGameResult = bonusGameResult;
    }
}
}
