using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//A class that contains the logics for a specific two buttons bonus.
//This file holds the logics only. The TwoButtonsBonus script holds the general bonus flow, and finds
//this component through GetComponent(typeof(ITwoButtonsBonusLogics)).

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Component behind the Robinson Crusoe two buttons bonus: each press alternates the stick
    /// between its end states and adds the next pre-drawn result to the score until the results run
    /// out.
    /// </summary>
    public class RobinsonCrusoeBonusLogics : MonoBehaviour, ITwoButtonsBonusLogics
    {
        private int denomanator;
        public GameObject playRandomOnPressParticleGroup;
        public GameObject changeStartSizeByScoreParticleGroup;
        public GameObject changeStartLifetimeByScoreParticleGroup;

        public GameObject winnigParticlesGroup;
        private ParticleSystem[] randomOnPress;
        private ParticleSystem[] sizeByScore;
        private float[] originalSizes;
        private ParticleSystem[] lifetimeByScore;
        private float[] originalLifetimes;
        private bool didStartBySizeParticles;
        private bool didStartByLifetimeParticles;
        private ParticleSystem[] winParticles;
        public static readonly String[] STICK_STATES_NAMES = {"stick1", "stick2", "stick3"};
        //A callback that will be called when this bonus concludes (when the score is cashed in):
        private Action onClose;
        //The tk2dUIItem script object of the left button:
        private tk2dUIItem leftButton;
        //The tk2dUIItem script object of the right button:
        private tk2dUIItem rightButton;
        //The total winning of this bonus:
        private int finalScore;
        //The bow and the stick are the moving graphics in the bonus (they are moved left and right):
        public GameObject bow;
        public tk2dSprite stick;
        //The current state refers to the stick state:
        //Left button - the stick is moved to state 0
        //Right button - the stick is moved to state 2
        private int state;
        //The score text object - the game object and the script object:
        public GameObject scoreTextObject;
        private ITextComponent scoreText;
        //The current score:
        private int currentScore;
        //_bonusResults holds an array of resluts which were generated before the user starts clicking
        //on the buttons:
        private List<BonusResultEntry> _bonusResults;
        //stickMoveTween demonstrates a GoTween animation, which was created by the GoTween library.
        //in this reference, it is used to move the stick from one side to the other:
        private GoTween stickMoveTween;
        //Same as the stickMoveTween, for the bow:
        private GoTween bowTween;
        public tk2dUIItem instructionsButton;
        public GameObject instructions;
        public GameObject instructionsGraphics;
        //The fire burning sound is played when the bonus ends:
        public AudioClip fireBurningSound;
        //The sparkSounds list includes sounds that will be played on each score click action:
        public List<AudioClip> sparksSounds;
        //The stickSounds list (holds the sounds played when the stick is switched to one side to the
        //other:
        public List<AudioClip> stickSounds;

        public int stateProp
        {
            get { return state; }
            set { 
                // Out of range values are ignored rather than clamped, so the stick sprite always
                // names one of STICK_STATES_NAMES.
                if(value<0 || value >= STICK_STATES_NAMES.Length)
                {
                    return;
                }
                this.state = value;
                // The sprite is set through this setter so the tween on "stateProp" redraws the
                // stick at every step it passes through, including the middle state 1.
                stick.SetSprite(STICK_STATES_NAMES[this.state]);
            }
        }

        public int scoreProp
        {
            get { return this.currentScore; }
            set
            {
                this.currentScore = value;
                // Every score change also rewrites the shown text, so scoreText must be linked
                // before the first assignment.
                this.scoreText.text = ""+this.currentScore;
            }
        }

        //Unity awakes this script:
        //This script links to the scoreText script, which is in the scoreTextObject, and sets the stick
        //sprite to the one initialized to state:
        //Furthermore, the scoreProp and the stateProp setters are accessed for the first time.
        void Awake()
        {
            // Must come before scoreProp is assigned below, since the setter writes to scoreText.
            this.scoreText = scoreTextObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
            this.stick.SetSprite(STICK_STATES_NAMES[this.state]);
            this.scoreProp = 0;
            this.stateProp = 0;
            // Reads the denominator from the AbstractBonus on the same object, so that component
            // must be present.
            denomanator = this.GetComponent<AbstractBonus>().LOWEST_BONUS_DENOMINATOR;
        }

        //Setup is called by TwoButtonsBonus script, when the bonus starts:
        public void setup(int score, tk2dUIItem leftButton, tk2dUIItem rightButton, Action onClose)
        {
            this.finalScore = score;
            this.leftButton = leftButton;
            this.rightButton = rightButton;
            this.onClose = onClose;
            // The handlers are added on every setup call; calling setup twice would run each press
            // twice.
            leftButton.OnClick += new System.Action(this.onLeftButtonClicked);
            rightButton.OnClick += new System.Action(this.onRightButtonClicked);
            // Results must exist before the particles are set up and before any press, since
            // onButtonPressed reads _bonusResults.
            this.generateResults();
            this.initParticleSystems();
            // Both buttons start disabled; startBonus enables the right one only once the
            // instructions are dismissed.
            this.setEnableLeft(false);
            this.setEnableRight(false);
        }
            
        /*
         * Bonus logic methods
         */

        //startBonus is called by TwoButtonsBonus::StartBonus
        //It shows the instructions game object at the center, and when the instructions button is clicked,
        //moves the instructions graphics away and enables the right button.
        public void startBonus()
        {
            this.instructions.SetActive(true);
            this.instructions.transform.localPosition = new Vector3(0, 0, 
                this.instructions.transform.localPosition.z);
            // The handler is added on each startBonus call and is never removed.
            instructionsButton.OnClick += () => {
                GoTween moveTween = this.instructionsGraphics.transform.localPositionTo(0.25f, new Vector3(1700, 0, -100));
                moveTween.setOnCompleteHandler((tween) => {
                    this.instructions.SetActive(false);
                    this.setEnableLeft(false);
                    // The first press is always on the right, which leaves the stick in state 2
                    // and so enables the left button next.
                    this.setEnableRight(true);
                });
                Go.addTween(moveTween);
            };
        }

        //Private method - not demonstrated in the interface.
        private void endBonus()
        {
            StartCoroutine(this.endRoutine());
        }

        //endRoutine:
        //Disables the buttons, plays the fire sound and the winning particles,
        //then moves and scales the score panel and closes the bonus.
        private IEnumerator endRoutine()
        {
            // With no results left, this disables both buttons whatever the state.
            this.updateButtonsState(this.state);
            SoundManager.sharedManager().playEffect(this.fireBurningSound);
            foreach (ParticleSystem particle in this.winParticles)
            {
                particle.Play();
            }
            yield return new WaitForSeconds(2.5f);
            GameObject scorePanel = this.scoreTextObject.transform.parent.gameObject;
            // Raises the score panel by 450 world units over 2 seconds while it scales to 1.5.
            Go.addTween(scorePanel.transform.positionTo(2f, new Vector3(scorePanel.transform.position.x, scorePanel.transform.position.y + 450, scorePanel.transform.position.z)));
            Go.addTween(scorePanel.transform.scaleTo(2f, 1.5f));
            yield return new WaitForSeconds(4f);
            if (this.onClose != null)
                this.onClose();
        }

        //Private method - not demonstrated in the interface.
        //
        //onLeft/RightButtonClicked are OnClick callbacks of tk2dUIItem:
        private void onLeftButtonClicked(){
            onButtonPressed(true);
        }
        //Private method - not demonstrated in the interface.
        private void onRightButtonClicked(){
            onButtonPressed(false);
        }
        
        //Private method - not demonstrated in the interface.
        //onButtonPressed moves the bow and the stick to the pressed side, adds the next result to the
        //score, and when the stick animation ends updates the particles and plays the sounds.
        //When no results are left, the bonus ends:
        private void onButtonPressed(bool isLeft)
        {
            // Guards against a press after the last result has been used, which would otherwise
            // index an empty list.
            if (this._bonusResults.Count == 0)
                return; //If the number of bonus results is 0, a relevant bonus click would be meaningless. 
            float duration = 0.1f;
            // Both buttons go off straight away so a quick second press can't land before this
            // turn is processed.
            this.setEnableLeft(false); //Disable all buttons - even before a full turn has taken place.
            this.setEnableRight(false);
            float bowOffset = 20; //The amount the bow will be offset.
            int updatedState = 2; //Initialize the updatedState to the right side.
            if (isLeft) { //If you clicked on the left button, invert this click towards the left:
                updatedState = 0;
                bowOffset *= -1;
            }
            // Enables the opposite button at once, before the tweens finish; with no results left,
            // both stay disabled.
            this.updateButtonsState(updatedState);
            if (this.bowTween != null)
            {
                // Completing the running tweens first snaps the bow and stick to their targets, so
                // a fast press doesn't start from a half moved position.
                bowTween.complete();
            }
            if (this.stickMoveTween != null)
                this.stickMoveTween.complete();
            Vector3 newBowPosition = new Vector3(bow.transform.position.x + bowOffset, bow.transform.position.y, bow.transform.position.z);
            this.bowTween = bow.transform.positionTo(duration, newBowPosition);
            bowTween.setOnCompleteHandler((tween) => {
            });
            //stickMoveTween tweens the stateProp property (0, 1, 2) towards the updated state:
            GoTweenConfig stickAnimation = new GoTweenConfig();
            IntTweenProperty animtationProperty = new IntTweenProperty("stateProp", updatedState);
            stickAnimation.addTweenProperty(animtationProperty);
            // The stick moves in a third of the bow's time, about 0.033 seconds, and its handler
            // drives the particles and the sounds.
            this.stickMoveTween = new GoTween(this, duration / 3.0f, stickAnimation, 
                (tween) => {
                updateParticles();
                this.playRandomSound(this.sparksSounds);
                this.playRandomSound(this.stickSounds);
                // Checked inside the handler, so the bonus ends only after the last press's
                // animation and effects.
                if (this._bonusResults.Count == 0)
                {
                   this.endBonus();
                }
            });
            // The score is added before the tween runs, so the particle updates in the handler see
            // the new total.
            this.scoreProp += (int)this._bonusResults[0].EntryValue;
            // Results are used in order, from the front of the list.
            this._bonusResults.Remove(this._bonusResults[0]);
            Go.addTween(this.stickMoveTween);
            Go.addTween(this.bowTween);
        }

        //Private method - not demonstrated in the interface.
        //
        //This method processes the button effects:
        private void updateButtonsState(int state)
        {
            // An empty result list overrides the state so nothing stays clickable after the last
            // press.
            if (this._bonusResults.Count == 0)
            {
                setEnableLeft(false);
                setEnableRight(false);
            }
            else if (state == 0)
            {
                setEnableLeft(false);
                setEnableRight(true);
            }
            else if (state == 1)
            {
                setEnableLeft(false);
                setEnableRight(false);
            }
            else if (state == 2)
            {
                setEnableLeft(true);
                setEnableRight(false);
            }
        }

        //Private method - not demonstrated in the interface.
        //
        //This method gets a results generator from the factory and generates the bonus results
        //that add up to the final score.
        private void generateResults()
        {
            UnlimitedLengthWithInventoryBonusResultsGenerator generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
            // The results add up to finalScore, with each entry drawn from 5, 10, 15, 20 and 25.
            this._bonusResults = generator.GenerateBonusResultWithRepetitions(this.finalScore, new List<int>(){5,10,15,20,25});
        }

        //Private method - not demonstrated in the interface.
        //
        //This method initializes the particle systems:
        //The setup for the sizeByScore list stores the original "startSize" of each particle system
        //and halves it.
        //The setup for the lifetimeByScore list stores the original "startLifetime" and sets it to 0.
        private void initParticleSystems()
        {
            this.randomOnPress = this.playRandomOnPressParticleGroup.GetComponentsInChildren<ParticleSystem>();
            this.sizeByScore = this.changeStartSizeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
            this.originalSizes = new float[this.sizeByScore.Length];
            for (int i = 0; i < this.sizeByScore.Length; i++)
            {
                this.originalSizes[i] = sizeByScore[i].startSize;
                // Halving here makes the systems start smaller than their authored size; the
                // original sizes are kept for scaling later.
                sizeByScore[i].startSize *= 0.5f;
            }
            this.lifetimeByScore = this.changeStartLifetimeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
            this.originalLifetimes = new float[this.lifetimeByScore.Length];
            for (int i = 0; i < this.originalLifetimes.Length; i++)
            {
                this.originalLifetimes[i] = lifetimeByScore[i].startLifetime;
                // A lifetime of 0 keeps these systems hidden until the score rises;
                // updateLifetimeOfParticles restores a share of the original.
                this.lifetimeByScore[i].startLifetime = 0;
            }
            this.winParticles = this.winnigParticlesGroup.GetComponentsInChildren<ParticleSystem>();
        }

        //Private method - not demonstrated in the interface.
        //
        //This method processes the updated particles every time the score is being clicked:
        private void updateParticles(){
            playRandomParticle();
            updateSizeOfParticles();
            updateLifetimeOfParticles();
            // Set after the first update, so the size group's Play is called only on the first
            // press.
            this.didStartBySizeParticles = true;
        }

        //Private method - not demonstrated in the interface.
        //
        //Plays a random particle system of the randomOnPress group:
        private void playRandomParticle()
        {
            // Requires randomOnPress to be non-empty, or indexing throws.
            int randomIndex = UnityEngine.Random.Range(0, this.randomOnPress.Length);
            this.randomOnPress[randomIndex].Play();
        }

        //Private method - not demonstrated in the interface.
        private void playRandomSound(List<AudioClip> sounds)
        {
            // An empty list would make the index throw.
            int randomIndex = UnityEngine.Random.Range(0, sounds.Count);
            SoundManager.sharedManager().playEffect(sounds[randomIndex]);
        }

        //Private method - not demonstrated in the interface.
        //
        //Updates the start size of the particles by the ratio of the current score to the final score,
        //rounded down to steps of 1/20 and square-rooted. Once the ratio is 1, the size is set to 0.
        private void updateSizeOfParticles()
        {
            float score = this.scoreProp / (float)this.finalScore;
            // Steps of 1/20 under a square root, e.g. score 37 of 100 gives 0.37, floored to 0.35,
            // giving a factor of about 0.59.
            score = Mathf.Sqrt((int)(score * 20) / 20.0f);
            // At the full ratio the size drops to 0, so these particles vanish when the final
            // score is reached.
            if (score == 1)
                score = 0;

            for (int i = 0; i < this.sizeByScore.Length; i++)
            {
                this.sizeByScore[i].startSize = this.originalSizes[i] * score;

                if (!this.didStartBySizeParticles)
                    this.sizeByScore[i].Play();
            }
        }

        //Private method - not demonstrated in the interface.
        //
        //Updates the particle lifetime property of the particle systems in the specific group:
        private void updateLifetimeOfParticles()
        {
            float score = this.currentScore / (float)this.finalScore;
            // Below a quarter of the final score the gate value is 0, so the lifetime group
            // doesn't start.
            if (score < 0.25f)
                score = 0;

            // Rounds down to steps of 1/5 and squares, e.g. 0.5 gives 0.4, then 0.16; this value
            // only decides when Play is called.
            score = Mathf.Pow((int)(score * 5) / 5.0f, 2);

            for (int i = 0; i < this.lifetimeByScore.Length; i++)
            {
                // The lifetime uses the raw score ratio, not the stepped value above, e.g. 30 of
                // 120 gives a quarter of the original lifetime.
                this.lifetimeByScore[i].startLifetime = this.originalLifetimes[i] * ((float)this.scoreProp / (float)this.finalScore);
                if (!this.didStartByLifetimeParticles && score > 0)
                {
                    this.lifetimeByScore[i].Play();
                    // The flag is set after the last system plays, so all of them get started in
                    // the same call.
                    if (i == this.lifetimeByScore.Length - 1)
                        didStartByLifetimeParticles = true;
                }
            }
            
        }

        //setEnableLeft/Right change the opacity BETWEEN 100% and 25% of a button when it gets enabled
        //or disabled:
        private void setEnableLeft(bool enable){
            // Disabling the tk2dUIItem stops its clicks; the alpha of 0.25 only shows the disabled
            // state.
            this.leftButton.enabled = enable;
            float a = 1.0f;
            if (!enable) a = 0.25f;
            tk2dSprite sprite = this.leftButton.gameObject.GetComponent<tk2dSprite>();
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
        }

        private void setEnableRight(bool enable){
            this.rightButton.enabled = enable;
            float a = 1.0f;
            if (!enable) a = 0.25f;
            tk2dSprite sprite = this.rightButton.gameObject.GetComponent<tk2dSprite>();
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
        }

    }
}
