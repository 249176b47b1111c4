using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
    //	This class is used for the animations of the Golden Goblet bonus game
    public class GoldenGobletAnimationScript : MonoBehaviour
    {
        //	Shader IDs
        private const string DISPLACEMENT_SHADER_ID = "_DisplacementPower";
        private const string TEXTURE_BLEND_SHADER_ID = "_TexBlend";

        //	Material Properties
        private const string DISPLACEMENT_PROPERTY = "displacementProperty";
        private const string BLENDING_PROPERTY = "blendingProperty";

        //	Texture IDs for texture changing
        private const string FIRST_TEXTURE = "_MainTex";
        private const string SECOND_TEXTURE = "_Tex2";

        //	Goblet Content IDs (what's shown inside the goblet Ex. Skull, Grapes)
        private const string GOBLET_CONTENT_GOLD_GRAPE = "goblet_content_gold";
        private const string GOBLET_CONTENT_SILVER_GRAPE = "goblet_content_silver";
        private const string GOBLET_CONTENT_SKULL = "goblet_content_skull";

        //	Sprites for each state of the queen
        public Sprite queenTurnSprite;
        public Sprite playerTurnSprite;
        public Sprite queenWinSprite;
        public Sprite playerWinSprite;
        public Sprite queenPoisonSprite;
        public Sprite playerPoisonSprite;

        //	Game handler text prefab
        public GameObject gameHandlerTextPrefab;

        //	Array of skull lives (in this case 4)
        public GameObject[] skullLivesArray;

        //	Array of goblets (in this case 3)
        public GameObject[] gobletsArray;

        //	Array of where the cloud particle will be instantiated, later it is set on the instantiate point
        public GameObject[] poisonPositionsArray;

        //	Array of positions for the cloud (position cloud so it covers the picked goblet content)
        public GameObject[] poisonCloudPositions;

        //	Body of the vial (used for animation movement and rotation)
        public GameObject poisonVialBody;

        //	Cork of the vial (used for animation movement and rotation)
        public GameObject poisonVialCork;

        //  Poison object (moves from vial into goblet)
        public GameObject poisonDropPrefab;

        //	Point (position) from where the poison will go into the goblet
        public GameObject poisonInstantiationPoint;

        //	Cloud particle prefab
        public GameObject poisonCloudParticle;

        //	Purple cloud particle prefab
        public GameObject purpleCloudParticle;

        // Mirror queen GameObject
        public GameObject mirrorQueen;

        //	Queen background GameObject which will use the frame sprites 
        public GameObject queenBackgroundFrame;

        //	Goblet content prefab
        public GameObject gobletContentPrefab;

        //	Point (points) prefab
        public GameObject pointsPrefab;

        //	ScoreObject, where the score of the player will be updated
        public GameObject scoreTextObject;

        //	End game popup prefab 
        public GameObject endGamePopup;

        //	Point to stay, after popup action (example: queen taking poison)
        public GameObject popupStayPosition;

        //	Point to pop, when the popup is first instantiated
        public GameObject popupPopPosition;

        //	All of the mirror queen expression sprites	
        public Sprite mirrorQueenNatural;
        public Sprite mirrorQueenHappy;
        public Sprite mirrorQueenPick;
        public Sprite mirrorQueenAngry;

        //	Both of the frame sprites
        public Sprite frameMirrorBlue;
        public Sprite frameMirrorGreen;

        //	Both of the goblet frame / glow sprites
        public Sprite frameGobletBlue;
        public Sprite frameGobletGold;

        //	Sounds
        public AudioClip grapeSound;
        public AudioClip liftCupSound;
        public AudioClip openBottleSound;
        public AudioClip poisonDropSound;
        public AudioClip skullPoisonSound;
        public AudioClip smokeShuffleSound;

        // The particle system of the cloud (used when queen uses poison and when goblets are shuffled)
        private ParticleSystem poisonCloudParticleSystem;

        // The particle system of the purple cloud (used when goblets are shuffled)
        private ParticleSystem purpleCloudParticleSystem;

        // Queen mirror sprite
        private tk2dSprite mirrorQueenSprite;

        //	Used for displacement effect on queen
        //	Displacement Value
        private float displacementValue;
        //	Texture blending value of queen 
        private float blendingValue;
        //	Queen material
        private Material queenMaterial;
        //	Boolean which checks if the first texture should change or second
        private bool shouldChangeTextureOne;

        //	Queen background sprite renderer
        private SpriteRenderer queenBackgroundFrameRenderer;

        //	Amount of points won for this current turn
        private int winAmountForthisRound;
        //	Current score of player
        private int currentScore;
        //	Text mesh pro of the score
        private TextMeshPro textScore;

        //	Number of remaining skull lives
        private int numberOfRemainingLives;

        //	The current handler text (used for queen, player and bonus end)
        private GameObject currentHandlerText;
        //	Boolean which is responsible for waiting for the text to finish it's show animation
        private bool finishedTextAnimation;

        //	Cache the components and the initial state
        private void Awake()
        {
            // Read once here, so the lives count comes from GoldenGobletBonus at start and is then
            // kept only in this script. skullLivesArray must hold at least that many entries.
            numberOfRemainingLives = GetComponent<GoldenGobletBonus>().numberOfLives;
            textScore = scoreTextObject.GetComponent<TextMeshPro>();
            currentScore = 0;

            queenBackgroundFrameRenderer = queenBackgroundFrame.GetComponent<SpriteRenderer>();
            shouldChangeTextureOne = true;
            queenMaterial = mirrorQueen.GetComponent<SpriteRenderer>().material;
            mirrorQueenSprite = mirrorQueen.GetComponent<tk2dSprite>();
            poisonCloudParticleSystem = poisonCloudParticle.GetComponent<ParticleSystem>();
            purpleCloudParticleSystem = purpleCloudParticle.GetComponent<ParticleSystem>();
        }

        //	Coroutine the plays the poison vial animation, instantiates poison go and cloud
        public IEnumerator playPoisonVialAnimationRoutine()
        {
            //	Get random number for the goblet, where the poison will be put
            int gobletNumForPoison = UnityEngine.Random.Range(0, poisonPositionsArray.Length);

            //	Set the parent of the poison body position at the same position of the poison position where the poison will instantiate
            poisonVialBody.transform.parent.transform.position = poisonPositionsArray[gobletNumForPoison].transform.position;

            // Saved after moving the parent so the return tween uses the local position, not world
            // coordinates.
            Vector3 originalBodyPosition = poisonVialBody.transform.localPosition;

            //	Part of tweening logic is stack a couple of tweens into a flow or chain
            //	Go.to() is for simple tweens, and is not set / ran through the tweening manager automatically
            //	ScaleTween, scales the size of the scale
            GoTween scaleTween = poisonVialBody.transform.parent.transform.scaleTo(0.125f, new Vector3(1.2f, 1.2f, 1f));

            //	ScaleTweenDown, scales the size of the scale down
            GoTween scaleTweenDown = poisonVialBody.transform.parent.transform.scaleTo(0.05f, new Vector3(1f, 1f, 1f));

            //	BodyRotationTween, rotates the body of the poison vial by x amount of degrees
            GoTween BodyrotateTween = poisonVialBody.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, -105), true);

            //	BodtPositionTween, moves the poison vial body to the right
            GoTween bodyPositionTween = poisonVialBody.transform.positionTo(0.15f, new Vector3(20f, 0f, 0f), true);

            //	CorkPositionTween, moves the cork of the vial by the specified direction
            GoTween corkPositionTween = poisonVialCork.transform.positionTo(0.15f, new Vector3(150, -40, 0f), true);

            //	CorkRotation, rotates the vial by amount of specified degrees
            GoTween corkRotation = poisonVialCork.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, -45), true);

            //	GoTweenFlow is a tween stack which allows you to run multiple tweens at the same time, used for FLOW
            GoTweenFlow flow = new GoTweenFlow();
            //	The insert method inserts a tween at the specified time
            flow.insert(0f, BodyrotateTween);
            flow.insert(0f, corkPositionTween);
            flow.insert(0f, corkRotation);
            flow.insert(0f, bodyPositionTween);

            //	GoTweenChain is a stack of tweens where the tweens play after each other, not simultaneously, used for CHAIN
            GoTweenChain chain = new GoTweenChain();
            chain.append(scaleTween);
            chain.append(scaleTweenDown);
            //	Delay between the scale tweens and the flow
            chain.appendDelay(0.2f);
            //	Insert the tween into the chain
            chain.append(flow);
            chain.play();

            //	Play opening bottle sound through the sound manager
            SoundManager.sharedManager().playEffect(openBottleSound);

            // Complete waiting time (the delay before)
            yield return new WaitForSeconds(0.55f);
            //  ================================================

            //Simple Go.to() tweening ( moving right )  =========
            GoTween smallVialRightMovementTween = poisonVialBody.transform.positionTo(0.15f, new Vector3(20f, 0f, 0f), true);

            Go.addTween(smallVialRightMovementTween);

            yield return new WaitForSeconds(0.15f);

            // The drop tween returns the vial to this position, cancelling the second 20 unit
            // nudge.
            Vector3 vialPositionAfterMove = poisonVialBody.transform.position;

            //	Instantiate the poison drop at the poison instantiation point position
            GameObject poisonDropObject = Instantiate(poisonDropPrefab, poisonInstantiationPoint.transform.position, Quaternion.identity);

            // The end position of the poison drop, which will move to the goblet and destroy
            Vector3 poisonDropEndPosition = new Vector3(gobletsArray[gobletNumForPoison].transform.position.x, gobletsArray[gobletNumForPoison].transform.position.y,
                                                        poisonDropObject.transform.position.z);

            //	PoisonDrop movement, which uses the specified time and equation to move toward the end position.
            //	Which is the position of the goblet number that was computed at the start of the routine
            GoTween poisonDropMovement = poisonDropObject.transform.positionTo(0.175f, poisonDropEndPosition);
            poisonDropMovement.setOnCompleteHandler((tweenRef) =>
            {
                //  Play the poison sound
                SoundManager.sharedManager().playEffect(poisonDropSound);

                //  Position and play the poison cloud particle effect
                poisonCloudParticle.transform.position = poisonCloudPositions[gobletNumForPoison].transform.position;

                poisonCloudParticleSystem.Play();
                //  Destroy the poison drop object
                Destroy(poisonDropObject, 0.5f);
            });

            GoTween smallVialLeftMovementTween = poisonVialBody.transform.positionTo(0.15f, vialPositionAfterMove);
            smallVialLeftMovementTween.setOnCompleteHandler((tweenRef) =>
            {
                // Snapped at the end so the vial ends exactly on the stored position.
                poisonVialBody.transform.position = vialPositionAfterMove;
            });

            Go.addTween(smallVialLeftMovementTween);
            Go.addTween(poisonDropMovement);
            // Wait for 0.175 seconds (delay)

            yield return new WaitForSeconds(0.175f);
            //  ================================================

            //	BodyrotateTween, rotates the poison body by x degrees and then goes back to the original position
            GoTween BodyrotateBackTween = poisonVialBody.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, 105), true);
            //	bodyPositionBackTween, moves the poison body back to the original position
            GoTween bodyPositionBackTween = poisonVialBody.transform.localPositionTo(0.15f, originalBodyPosition);
            //	corkPositionBackTween, moves the poison cork back to the original position
            GoTween corkPositionBackTween = poisonVialCork.transform.positionTo(0.15f, new Vector3(-150, 40, 0), true);
            //	corkRotationBack, rotates the cork back
            GoTween corkRotationBack = poisonVialCork.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, 45), true);

            //	GoTweenFlow which allows multiple tweens to be run at the same time
            GoTweenFlow flowBack = new GoTweenFlow();
            flowBack.insert(0f, BodyrotateBackTween);
            flowBack.insert(0f, bodyPositionBackTween);
            flowBack.insert(0f, corkPositionBackTween);
            flowBack.insert(0f, corkRotationBack);
            flowBack.play();

            //	Wait for the poison vial go to return to the original position
            yield return new WaitForSeconds(0.5f);

            //	ScaleTween, scales the size of the vial up
            GoTween scaleTweenBack = poisonVialBody.transform.parent.transform.scaleTo(0.05f, new Vector3(1.2f, 1.2f, 1f));
            //	ScaleTweenDown, scales the size of the vial down
            GoTween scaleTweenDownBack = poisonVialBody.transform.parent.transform.scaleTo(0.125f, new Vector3(0, 0, 0));

            Go.addTween(scaleTweenBack);
            Go.addTween(scaleTweenDownBack);

            yield return new WaitForSeconds(0.2f);
        }

        //	Coroutine for the shuffle animations of the goblets
        public IEnumerator playShuffleGobletsAnimationRoutine()
        {
            //	The bounds of the goblet sprite
            tk2dSprite gobletSprite = gobletsArray[0].GetComponent<tk2dSprite>();
            // Quarter of the sprite's half height; the bounds of the first goblet are used for all
            // three.
            Vector3 positionToMoveBy = new Vector3(0, gobletSprite.GetBounds().extents.y / 4, 0);

            //	Raise the second goblet - wait for it to finish
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[1], positionToMoveBy));
            //	Raise the first goblet - wait for it to finish
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[0], positionToMoveBy));
            //	Raise the third goblet - wait for it to finish
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[2], positionToMoveBy));

            // Goblets rise one by one, shuffle, then drop together; each rise coroutine is awaited
            // so the lifts are staggered.
            yield return StartCoroutine(shuffleGoblets());

            // Only stops rotation and floating; no tween returns the goblet to its position.
            runGobletsGoDownRoutine(gobletsArray[1]);
            runGobletsGoDownRoutine(gobletsArray[0]);
            runGobletsGoDownRoutine(gobletsArray[2]);

            yield return new WaitForSeconds(1f);
        }

        //	Routine when the goblet is lifted up
        private IEnumerator runGobletRiseRoutine(GameObject goblet, Vector3 positionToMoveBy)
        {
            //  Tween which moves the goblet upwards
            GoTween firstGobletTween = goblet.transform.positionTo(0.3f, positionToMoveBy, true);
            Go.addTween(firstGobletTween);

            //  Play the lift cup sound
            SoundManager.sharedManager().playEffect(liftCupSound);

            yield return new WaitForSeconds(0.15f);

            //  Start the rotation of the goblet
            StartCoroutine(goblet.GetComponent<GoldenGobletRotationScript>().startRotationOnThisObject());

            yield return new WaitForSeconds(0.4f);

            //  And finally start the floatation of this goblet
            StartCoroutine(goblet.GetComponent<GoldenGobletFloatingScript>().startFloatationOnThisObject());
        }

        //	Go down routine
        private void runGobletsGoDownRoutine(GameObject goblet)
        {
            //  Disable the goblet rotation and floatation
            goblet.GetComponent<GoldenGobletRotationScript>().disableRotation();
            goblet.GetComponent<GoldenGobletFloatingScript>().disableFloatation();
        }

        //	Shuffle the goblets coroutine
        private IEnumerator shuffleGoblets()
        {
            //	The parent position of each of the goblets - used for setting the position according to the parent
            Vector3 rightSide = gobletsArray[2].transform.parent.transform.position;
            Vector3 middle = gobletsArray[1].transform.parent.transform.position;
            Vector3 leftSide = gobletsArray[0].transform.parent.transform.position;

            //	Hard reset the part system
            purpleCloudParticle.SetActive(false);
            purpleCloudParticle.SetActive(true);

            //	Run the shuffle
            runShuffleAccordingToPositions(rightSide, leftSide, middle);

            //  Play the smoke shuffle sound
            SoundManager.sharedManager().playEffect(smokeShuffleSound);

            yield return new WaitForSeconds(0.6f);

            runShuffleAccordingToPositions(middle, rightSide, leftSide);

            //  Play the smoke shuffle sound
            SoundManager.sharedManager().playEffect(smokeShuffleSound);

            yield return new WaitForSeconds(0.6f);

            runShuffleAccordingToPositions(leftSide, middle, rightSide);

            //  Play the smoke shuffle sound
            SoundManager.sharedManager().playEffect(smokeShuffleSound);

            yield return new WaitForSeconds(0.6f);
        }

        //	Run the shuffle position by passing the positions for the goblet
        private void runShuffleAccordingToPositions(Vector3 firstPosition, Vector3 secondPosition, Vector3 thirdPosition)
        {
            // Moves the parents, not the goblets, so the rise offsets on the goblets are kept
            // during the shuffle.
            GoTween firstTween = gobletsArray[0].transform.parent.transform.positionTo(0.6f, firstPosition);
            firstTween.easeType = GoEaseType.SineInOut;

            GoTween secondTween = gobletsArray[1].transform.parent.transform.positionTo(0.6f, secondPosition);
            secondTween.easeType = GoEaseType.SineInOut;

            GoTween thirdTween = gobletsArray[2].transform.parent.transform.positionTo(0.6f, thirdPosition);
            thirdTween.easeType = GoEaseType.SineInOut;

            Go.addTween(firstTween);
            Go.addTween(secondTween);
            Go.addTween(thirdTween);
        }

        //	Show the turn of the queen, pass the result of the player, if he won or lost
        public IEnumerator showQueenTurn(bool shouldBeWin)
        {
            //  Should the queen take poison
            bool shouldQueenTakePoison = false;

            // The queen may take poison only on a round the player is to win; on other rounds she
            // always finds grapes.
            if (shouldBeWin)
            {
                //  If the player is to win, there is a 50 / 50 chance the queen will take poison or not
                shouldQueenTakePoison = UnityEngine.Random.Range(0, 2) == 1;
            }

            //  Pop the queen sprite for queen turn
            yield return StartCoroutine(popTextAnimation(queenTurnSprite, true));

            //  Switch the queens picture to be picking
            yield return StartCoroutine(switchQueenPicture(mirrorQueenPick, true, frameMirrorBlue));

            //  Number of goblet which will be chosen (0, 1, 2)
            int gobletNumber = UnityEngine.Random.Range(0, 3);

            //  The sprite of the goblet
            tk2dSprite gobletSprite = gobletsArray[0].GetComponent<tk2dSprite>();

            //  Move the goblet of goblet number up by this value
            Vector3 positionToMoveBy = new Vector3(0, gobletSprite.GetBounds().extents.y / 2, 0);

            //  The sprite that will be used for the goblet routine
            Sprite spriteToUseInRoutine;

            if (shouldQueenTakePoison)
            {
                spriteToUseInRoutine = frameGobletBlue;
            }
            else
            {
                spriteToUseInRoutine = frameGobletGold;
            }

            //  Wait for the goblet routine to finish
            yield return StartCoroutine(runGobletChosenRoutine(gobletsArray[gobletNumber], positionToMoveBy, spriteToUseInRoutine, !shouldQueenTakePoison, false));
        }

        //	Run the routine when, the goblet is chosen
        private IEnumerator runGobletChosenRoutine(GameObject goblet, Vector3 positionToMoveBy, Sprite glowSpriteToUse, bool isWinPick, bool isPlayerTurn)
        {
            //	Get the glow sprite renderenr
            SpriteRenderer glowRenderer = goblet.GetComponentInChildren<GoldenGobletsGobletScript>().glowSprite;

            //  Set the sprite on the glow sprite renderer to the glow sprite specified
            glowRenderer.sprite = glowSpriteToUse;

            GoTween fadeInGlow = glowRenderer.Fade(1f, 0.75f);
            GoTween fadeOutGlow = glowRenderer.Fade(1f, 0.0f);

            //	Chain which fades in the glow sprite, waits for 1 second and fades it out
            GoTweenChain chain = new GoTweenChain();
            chain.append(fadeInGlow);
            chain.appendDelay(1f);
            chain.append(fadeOutGlow);

            //  Tween for the movement of the goblet up
            GoTween firstGobletTween = goblet.transform.positionTo(0.3f, positionToMoveBy / 2, true);
            Go.addTween(firstGobletTween);

            yield return new WaitForSeconds(0.15f);

            chain.play();

            //  Start the rotation on this goblet
            StartCoroutine(goblet.GetComponent<GoldenGobletRotationScript>().startRotationOnThisObject());

            yield return new WaitForSeconds(0.1f);
            //  Start the floatation on this goblet
            StartCoroutine(goblet.GetComponent<GoldenGobletFloatingScript>().startFloatationOnThisObject());

            yield return new WaitForSeconds(0.5f);

            //  Instantiate the object which is a child of the goblet
            GameObject gobletContent = Instantiate(gobletContentPrefab);
            // Slightly larger z puts the content behind the goblet in 2D Toolkit sorting, so it
            // looks to rise out of the cup.
            gobletContent.transform.position = new Vector3(goblet.transform.position.x, goblet.transform.position.y + positionToMoveBy.y * 2,
                                                            goblet.transform.position.z + 0.1f);

            tk2dSprite contentSprite = gobletContent.GetComponent<tk2dSprite>();

            if (!isPlayerTurn)
            {
                AudioClip clipToUse;
                Sprite frameSprite;
                Sprite mirrorQueenSprite;
                Sprite popupSprite;

                if (isWinPick)
                {
                    //  Decide which grapes will be picked
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_GOLD_GRAPE);
                    }
                    else
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_SILVER_GRAPE);
                    }

                    clipToUse = grapeSound;
                    frameSprite = frameMirrorBlue;
                    mirrorQueenSprite = mirrorQueenHappy;
                    popupSprite = queenWinSprite;
                }
                else
                {
                    clipToUse = skullPoisonSound;

                    //  Set the skull as the picked culprit :)
                    contentSprite.SetSprite(GOBLET_CONTENT_SKULL);

                    frameSprite = frameMirrorGreen;
                    mirrorQueenSprite = mirrorQueenAngry;
                    popupSprite = queenPoisonSprite;
                }

                //  Move the goblet content up
                GoTween contentTween = gobletContent.transform.positionTo(0.3f, positionToMoveBy, true);
                Go.addTween(contentTween);

                //  Play the sound of the content (grapes / skull)
                SoundManager.sharedManager().playEffect(clipToUse);

                yield return new WaitForSeconds(0.5f);

                //  Fade the content sprite render to 0 on alpha
                GoTween contentFade = contentSprite.Fade(2f, 0f);
                contentFade.setOnCompleteHandler((tweenRef) =>
                {
                    // The delay gives the fade time to end before the object is removed.
                    Destroy(gobletContent, 0.5f);
                });

                // The fade tween is built earlier but starts here, after this wait, so the content
                // stays on screen for 1.5 seconds first.
                yield return new WaitForSeconds(1f);

                Go.addTween(contentFade);

                //  Run the goblet routine to go down and pop the appropriate text
                runGobletsGoDownRoutine(goblet);

                //  Destroy the current text holder (move it down)
                yield return StartCoroutine(destroyCurrentTextHolder(0.15f));

                //  Pop the text animation and cache the current text object
                yield return StartCoroutine(popTextAnimation(popupSprite, false));

                //  Switch the queen picture to either happy or angry
                yield return StartCoroutine(switchQueenPicture(mirrorQueenSprite, true, frameSprite));

                // The goblet fades out and its collider is turned off, so it cannot be picked
                // again until resetAnimations.
                GoTween colorGobletFadeOut = goblet.GetComponent<tk2dSprite>().Fade(1, 0);
                Go.addTween(colorGobletFadeOut);

                //  Disable the goblet collider2d which will still interfere with Tap support
                goblet.GetComponent<BoxCollider2D>().enabled = false;

                yield return new WaitForSeconds(1f);

                //  And finally switch the queen picture back to the one she was in the start
                yield return StartCoroutine(switchQueenPicture(mirrorQueenNatural, false, frameGobletBlue));
            }
            else
            {
                //	Player has chosen a goblet! 
                Sprite popupSprite;
                AudioClip clipToUse;

                if (isWinPick)
                {
                    popupSprite = playerWinSprite;

                    //  Use fantasy math to change the grape sprite :) hehe
                    if (winAmountForthisRound > gameObject.GetComponent<GoldenGobletBonus>().finalWinAmount / 2)
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_GOLD_GRAPE);
                    }
                    else
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_SILVER_GRAPE);
                    }

                    clipToUse = grapeSound;


                }
                else
                {
                    clipToUse = skullPoisonSound;

                    popupSprite = playerPoisonSprite;
                    //  Set the skull as the picked culprit
                    contentSprite.SetSprite(GOBLET_CONTENT_SKULL);
                }

                //  Move the goblet up
                GoTween contentTween = gobletContent.transform.positionTo(0.3f, positionToMoveBy, true);
                Go.addTween(contentTween);

                //  Play the sound according to the selection of the player (poison or grape)
                SoundManager.sharedManager().playEffect(clipToUse);

                yield return new WaitForSeconds(0.5f);

                //  Tween which fades the sprite renderer to 0 on alpha
                GoTween contentFade = contentSprite.Fade(2f, 0f);
                contentFade.setOnCompleteHandler((tweenRef) =>
                {
                    //  Destroy the goblet content object after this manouver
                    Destroy(gobletContent, 0.5f);
                });

                yield return new WaitForSeconds(1);

                //  Run the tween
                Go.addTween(contentFade);

                //	Player won! 
                if (isWinPick)
                { 

                    //  Create a Points prefab
                    GameObject points = Instantiate(pointsPrefab);
                    points.transform.position = contentSprite.transform.position;
                    points.GetComponent<TextMeshPro>().text = winAmountForthisRound + "";

                    //  Tween which actually adds points to the player score
                    GoTweenConfig config = new GoTweenConfig();
                    // Relative tween (third argument true): the score climbs by
                    // winAmountForthisRound from whatever it is now, so wins from earlier rounds
                    // are kept. Example: score 300, win 150, ends at 450.
                    IntTweenProperty prop = new IntTweenProperty("score", winAmountForthisRound, true);

                    config.addTweenProperty(prop);
                    // The target is this component, so GoKit writes through the public "score"
                    // property; the empty handler only fills the constructor overload.
                    GoTween winAmountTween = new GoTween(this, 2f, config, (tweenRef) =>
                    {

                    });

                    //  Tween which scales the points popup up
                    GoTween scalePopup = points.transform.scaleTo(0.3f, Vector3.one);

                    GoTween pointsMovement = points.transform.positionTo(0.5f, scoreTextObject.transform.position);
                    pointsMovement.easeType = GoEaseType.SineInOut;
                    GoTween pointsScale = points.transform.scaleTo(0.2f, Vector3.zero);

                    GoTweenFlow flow = new GoTweenFlow();
                    flow.insert(0, winAmountTween);
                    flow.insert(0, pointsScale);

                    GoTweenChain pointsChain = new GoTweenChain();
                    pointsChain.append(scalePopup);
                    pointsChain.append(pointsMovement);
                    pointsChain.append(flow);
                    pointsChain.setOnCompleteHandler((tweenRef) =>
                    {
                        Destroy(points, 0.5f);
                    });
                    pointsChain.play();

                } else
                {
                    // Decrement before indexing: with 4 lives the first loss hides
                    // skullLivesArray[3] and the last hides [0]. A fifth loss would index -1, so
                    // callers must stop at zero lives.
                    numberOfRemainingLives--;
                    GameObject skullObject = skullLivesArray[numberOfRemainingLives];

                    //  Tween which shakes the skull
                    GoTween skullShake = skullObject.transform.shake(0.5f, new Vector3(0.2f, 0.2f, 0f), GoShakeType.Position, 1, true);
                    GoTween skullScaleDown = skullObject.transform.scaleTo(0.5f, Vector3.zero);

                    //  Create a new chain
                    GoTweenChain skullChain = new GoTweenChain();
                    skullChain.append(skullShake);
                    skullChain.append(skullScaleDown);
                    skullChain.play();
                }

                //  Make the goblet go down
                runGobletsGoDownRoutine(goblet);

                //  Pop the text animation and cache the object
                yield return StartCoroutine(popTextAnimation(popupSprite, false));

                yield return new WaitForSeconds(1f);
            }
        }

        //  Score of the player, updates the score text when set
        public int score
        {
            get
            {
                // The backing field for "score"; the IntTweenProperty in the player win branch
                // drives this setter by name through reflection, so the property name must stay
                // "score".
                return currentScore;
            }
            set
            {
                currentScore = value;

                // Every tween step rewrites the text, so the displayed score counts up over the
                // tween's 2 seconds instead of jumping.
                textScore.text = currentScore + "";
            }
        }

        //  Switch the queen sprite
        private IEnumerator switchQueenPicture(Sprite spriteToTransferTo, bool shouldActivateFrame, Sprite frameSpriteToUse)
        {
            float targetValueForBlend;

            // The two sprites alternate between the shader's two texture slots: one call loads the
            // new face into the second texture and blends toward 1, the next puts it on the main
            // sprite and blends back toward 0. Each call flips the slot, so calls must not be
            // skipped or run in parallel.
            if (shouldChangeTextureOne)
            {
                targetValueForBlend = 1;
                //  Set the second texture to have the value of the transferred sprite 
                queenMaterial.SetTexture(SECOND_TEXTURE, spriteToTransferTo.texture);
            }
            else
            {
                targetValueForBlend = 0;

                // Setting the sprite changes the main texture the material samples, so the blend
                // back to 0 reveals this new face.
                mirrorQueen.GetComponent<SpriteRenderer>().sprite = spriteToTransferTo;
            }

            shouldChangeTextureOne = !shouldChangeTextureOne;

            GoTweenChain frameChain = new GoTweenChain();


            GoTweenChain chain = new GoTweenChain();

            //  Activte the frame if needed
            if (shouldActivateFrame)
            {
                //  Set the frame sprite to be used
                queenBackgroundFrameRenderer.sprite = frameSpriteToUse;

                GoTween framTweenFadeIn = queenBackgroundFrameRenderer.Fade(0.5f, 0.75f);
                GoTween framTweenFadeOut = queenBackgroundFrameRenderer.Fade(0.5f, 0);

                frameChain.append(framTweenFadeIn);
                frameChain.appendDelay(1f);
                frameChain.append(framTweenFadeOut);
            }

            //  Tween for the displacement going upwards
            GoTweenConfig configDisplacementUp = new GoTweenConfig();
            // Absolute value (false): the displacement goes up to 0.15 and back to 0, giving a
            // wobble while the faces blend.
            FloatTweenProperty displacementPropUp = new FloatTweenProperty(DISPLACEMENT_PROPERTY, 0.15f, false);
            configDisplacementUp.addTweenProperty(displacementPropUp);
            // GoKit tweens the public property named by DISPLACEMENT_PROPERTY on this component;
            // renaming displacementProperty or blendingProperty breaks these tweens without a
            // compile error.
            GoTween displacementTween = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 0.5f, configDisplacementUp, (TweenRef) =>
            {

            });

            // Tween for the displacement going downwards
            GoTweenConfig configDisplacementDown = new GoTweenConfig();
            FloatTweenProperty displacementPropDown = new FloatTweenProperty(DISPLACEMENT_PROPERTY, 0f, false);
            configDisplacementDown.addTweenProperty(displacementPropDown);
            GoTween displacementTweenDown = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 0.5f, configDisplacementDown);

            //  Texture blending is responsible for blending the two textures together, you can choose the blending value that you want (1 or 0)
            GoTweenConfig textureBlendConfig = new GoTweenConfig();
            // Lasts 1.5 seconds while the coroutine only waits 1 second, so the blend is still
            // running when the caller goes on.
            FloatTweenProperty blendingProperty = new FloatTweenProperty(BLENDING_PROPERTY, targetValueForBlend, false);
            textureBlendConfig.addTweenProperty(blendingProperty);
            GoTween blendingTween = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 1.5f, textureBlendConfig, (TweenRef) =>
            {

            });

            //	Append inside of the chain the displacement tween and it's delay
            chain.append(displacementTween);
            chain.appendDelay(0.5f);
            chain.append(displacementTweenDown);
            Go.addTween(blendingTween);
            chain.play();

            //	Play frame chain if needed
            if (shouldActivateFrame)
            {
                frameChain.play();
            }

            yield return new WaitForSeconds(1);
        }

        // Displacement power property
        public float displacementProperty
        {
            get
            {
                return displacementValue;
            }
            set
            {
                displacementValue = value;

                // The shader value is set on every write, so each tween step reaches the material
                // at once.
                queenMaterial.SetFloat(DISPLACEMENT_SHADER_ID, displacementValue);
            }
        }

        //	Texture blending property
        public float blendingProperty
        {
            get
            {
                return blendingValue;
            }
            set
            {
                blendingValue = value;

                queenMaterial.SetFloat(TEXTURE_BLEND_SHADER_ID, blendingValue);
            }
        }

        //	Pop up animation, pass a handler sprite and if the text should remain after the animation
        private IEnumerator popTextAnimation(Sprite spriteToUse, bool shouldTextRemain)
        {
            // Set true at the start so a destroyCurrentTextHolder call waits only on
            // currentHandlerText being null, unless a remaining popup is moving aside.
            finishedTextAnimation = true;

            //	Instantiate the game handler prefab
            GameObject newTextObject = Instantiate(gameHandlerTextPrefab);
            newTextObject.transform.position = popupPopPosition.transform.position;

            SpriteRenderer textSpriteRenderer = newTextObject.GetComponent<SpriteRenderer>();
            textSpriteRenderer.sprite = spriteToUse;

            //	Scale tween which scales the object up
            GoTween scaleTween = newTextObject.transform.scaleTo(0.25f, new Vector3(1, 1, 1));

            //	Scatle tween which scales down
            GoTween scaleTweenDown = newTextObject.transform.scaleTo(0.1f, new Vector3(0.9f, 0.9f, 1f));

            Go.addTween(scaleTween);
            Go.addTween(scaleTweenDown);
            yield return new WaitForSeconds(1f);

            //	If the text should remain visible ( or don't, and just destroy )
            if (shouldTextRemain)
            {
                // Cleared while the kept popup shrinks and moves, so destroyCurrentTextHolder
                // cannot scale it away mid-move; the scale tween's handler sets it back.
                finishedTextAnimation = false;
                // Tween for the scaling of the object
                GoTween scaletoSmallSize = newTextObject.transform.scaleTo(0.35f, new Vector3(0.3f, 0.3f, 1f));

                //Tween for changing the position of the text
                GoTween moveTextAside = newTextObject.transform.positionTo(0.35f, popupStayPosition.transform.position);

                scaletoSmallSize.setOnCompleteHandler((tweenRef) =>
                {
                    finishedTextAnimation = true;
                });

                // Add and run  both of the tweens
                Go.addTween(moveTextAside);
                Go.addTween(scaletoSmallSize);

                //  Set the current handler text object
                currentHandlerText = newTextObject;


                yield return new WaitForSeconds(0.35f);
            }
            else
            {
                //if the text does not need to remain, just destroy the temporary wagonloads of text

                GoTween disappearTween = newTextObject.transform.scaleTo(0.35f, Vector3.zero);
                disappearTween.setOnCompleteHandler((tweenRef) =>
                {
                    Destroy(newTextObject);
                });
                Go.addTween(disappearTween);
            }
        }

        //	Destroy the current text holder
        private IEnumerator destroyCurrentTextHolder(float durationToDestroy)
        {
            //  Wait until the text animation has ended (wait until we dont have the chance of getting null or smoething)
            while (currentHandlerText == null || !finishedTextAnimation)
            {
                yield return new WaitForEndOfFrame();
            }

            //  Tween which scales the object down
            GoTween scaleDownTween = currentHandlerText.transform.scaleTo(durationToDestroy, Vector3.zero);
            scaleDownTween.setOnCompleteHandler((tweenRef) =>
            {
                // The handler reads the field when it runs, so it destroys whatever object
                // currentHandlerText holds at that moment.
                Destroy(currentHandlerText);
            });

            Go.addTween(scaleDownTween);

            yield return new WaitForSeconds(durationToDestroy);
        }

        //	Public method for prompting the player to choose a goblet
        public void promptPlayerToChoose()
        {
            StartCoroutine(popTextAnimation(playerTurnSprite, true));
        }

        // Start the player turn by passing if the pick is a win or no, and the goblet which has been picked
        public IEnumerator startPlayerTurn(bool shouldThisTurnBeWin, GameObject pickedGoblet, int winAmountThisTurn)
        {
            //  Destroy the current text holder
            yield return StartCoroutine(destroyCurrentTextHolder(0.15f));

            //  Set the win amount for this round
            winAmountForthisRound = winAmountThisTurn;

            //  Goblet sprite
            tk2dSprite gobletSprite = pickedGoblet.GetComponent<tk2dSprite>();

            //  Position to move the goblet by ( used in goblet picked animation )
            Vector3 positionToMoveBy = new Vector3(0, gobletSprite.GetBounds().extents.y / 2, 0);

            Sprite frameColorSprite;

            //  Win is gold cup (true)
            if (shouldThisTurnBeWin)
            {
                frameColorSprite = frameGobletGold;
            }
            else
            {
                frameColorSprite = frameGobletBlue;
            }

            //  Wait for the goblet picked animations
            yield return StartCoroutine(runGobletChosenRoutine(pickedGoblet, positionToMoveBy, frameColorSprite, shouldThisTurnBeWin, true));

            yield return new WaitForSeconds(1f);

            //  If the number of lives is 0, should end the bonus!
            if (numberOfRemainingLives == 0)
            {
                GetComponent<GoldenGobletBonus>().shouldEndBonus = true;
            }
        }

        //	Reset the animations
        public IEnumerator resetAnimations()
        {
            //  Goblet colors fade in ( lerp between colors )
            foreach (GameObject goblet in gobletsArray)
            {
                // Undoes the fade and disabled collider from a queen pick so every goblet can be
                // picked again.
                GoTween gobletFadeIn = goblet.GetComponent<tk2dSprite>().Fade(0.25f, 1f);
                Go.addTween(gobletFadeIn);
                goblet.GetComponent<BoxCollider2D>().enabled = true;
            }

            yield return new WaitForSeconds(0.25f);
        }

        //	Run the end game coroutine
        public IEnumerator runEndGameRoutine()
        {
            //  Simple scale and wait to finish animation
            GoTween scaleTween = endGamePopup.transform.scaleTo(1.5f, Vector3.one);
            Go.addTween(scaleTween);

            yield return new WaitForSeconds(2);
        }
    }
}
