/*
 * Drives a race leaderboard panel with three layouts (minimized, semi-minimized and fully opened)
 * and slides between them with relative GoKit position tweens. Every view is filled from the
 * RaceManager passed to setRaceManager, so that call must come before any call that reads it,
 * setLeaderboardInitialState included. Each poll, expand or collapse rebuilds the player rows from
 * the sorted leaderboard. The rows being replaced are parked in destroyList and destroyed either
 * at once or when the slide tween completes. The shared flags (current layout, sliding, lobby,
 * scroll-block) decide whether a rebuild re-centres on the local player, and coroutines use them
 * to wait for a running slide before changing layout.
 */
namespace MelriRia
{
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RaceLeaderboardScript : MonoBehaviour
{
    //prefabs
    public GameObject raceEndedPrefab;
    public GameObject raceStartPrefab;
    public GameObject noConnectionPrefab;

    //modes
    public GameObject minimizedState;
    public GameObject semiMinimizedState;
    public GameObject fullyOpenedState;

    //timers and prize pools
    public TextMeshPro semiTimerObjectText;
    public TextMeshPro semiMinimizedPrizePoolText;
    public TextMeshPro fullPrizePoolText;
    public TextMeshPro fullTimerObjectText;
    
    //scrollable board
    public GameObject leaderboardPlayerPrefabSemi;
    public GameObject leaderboardPlayerPrefabFull;
    public GameObject semiStateScrollableContent;
    public GameObject fullStateScrollableContent;
    public GameObject infoScreen;
    public GameObject bettingRangeObject;
    //Top3 menu
    public GameObject[] topThreePlayers;
    public GameObject topThreeArea;

    //prize menu
    public TextMeshPro[] prizeAreaRankings;
    public GameObject prizeArea;

    /// <summary>
    /// Shared by both layouts when computing the scroll content length in generateScrollableArea.
    /// </summary>
    private const float SEMI_STATE_SPACING_REQUIRED_FACTOR = 2.38f;
    /// <summary>
    /// Amounts the avatar is moved left (X) and down (Y) on rows below the top three, which get no
    /// numbered frame.
    /// </summary>
    private const float NORMAL_FRAME_SPACING_FACTOR_X = 4f;
    private const float NORMAL_FRAME_SPACING_FACTOR_Y = 0.5f;
    private const string SEARCHING_FOR_PLAYER = "Searching";
    private const string NO_SCORE_STRING = "-----";
    private const string ME_TEXT = "Me";

    private const string MINIMIZED_NO_CONNECTION_SPRITE_NAME = "minimized_no_connection";
    private const string MINIMIZED_AVAILABLE_CONNECTION_SPRITE_NAME = "minimized_yes_connection";
    private const string ME_BACKGROUND_FULL_STATE = "background_me_strip";
    private const string ME_BACKGROUND_SEMI_STATE = "background_me";

    public tk2dUIScrollableArea semiStateScrollableArea;
    public tk2dUIScrollableArea fullStateScrollableArea;

    public TextMeshPro fullDynamicTitle;
    public TextMeshPro fullDescription;
    public TextMeshPro semiDynamicTitle;

    /// <summary>
    /// One of the three layout objects; every branch that picks a prefab, text set or transition
    /// compares against this.
    /// </summary>
    private GameObject currentActiveStateObject;
    private RaceManager raceManager;

    /// <summary>
    /// Row spacing per layout. It is negative, so row i sits at i * offset below the first row, and
    /// scroll positions use its negation.
    /// </summary>
    private float semiStateYOffsetScrollable = -115f;
    private float fullStateYOffsetScrollable = -80f;
    /// <summary>
    /// Rows built by the latest generateScrollableArea call; the previous set is moved to
    /// destroyList before a new set is built.
    /// </summary>
    private List<GameObject> leaderboardPlayersObjects = new List<GameObject>();
    /// <summary>
    /// Holds a reference to the previous rows list itself, not a copy, until destroyPreviousList
    /// removes those objects.
    /// </summary>
    private List<GameObject> destroyList = new List<GameObject>();

    public TextMeshPro minBetText;

    public TextMeshPro maxBetText;

    //minimized state items
    public tk2dUIItem minimizedStateExpandButton;

    //semi minimized items
    public tk2dUIItem semiMinimizedStateExpandButton;
    public tk2dUIItem semiMinimizedStateCollapseButton;

    //Locked Full minimized items
    public tk2dUIItem fullyOpenedStateCollapseButton;

    //lobby items
    public tk2dUIItem fullyCloseButton;

    //race ended button
    public tk2dUIItem minimizedStateRaceEndedButton;

    //connection disconnected button
    public tk2dUIItem disconnectedButton;

    public tk2dUIItem rankButton;

    public tk2dUIItem topThreeButton;

    public tk2dUIItem prizesButton;

    //info button
    public tk2dUIItem infoButton;
    public tk2dUIItem infoCloseButton;

    //set position of mask to search for button click outside of race leaderboard
    public tk2dUIItem screenButton;

    //fallback sprite for searching for player tile
    public Sprite searchingForPlayerSprite;

    public AudioClip bettingInRangeSound;
    public AudioClip bettingOutRangeSound;

    /// <summary>
    /// False while a lobby open or close tween is running; both lobby methods ignore input until
    /// the tween's completion handler sets it back.
    /// </summary>
    private bool wasLobbyTweenFinished = true;
    /// <summary>
    /// Cleared by onRaceDisabled and set by onRaceStart; the grayscale and bet-range methods do
    /// nothing while it is false.
    /// </summary>
    private bool isRaceRunning = true;

    /// <summary>
    /// Toggled by setLobbyStateOpen, so a second call closes the panel instead of opening it again.
    /// </summary>
    private bool isRaceLeaderboardVisibleOnLobby = false;

    private bool isToolTipRunnig = false;

    /// <summary>
    /// Set whenever a slide starts and cleared in the tween completion handler; the race-end, spin
    /// and disconnect coroutines poll it each frame before they move layers.
    /// </summary>
    private bool isSlidingAnimationRunning;

    /// <summary>
    /// Once set by setLobbyStateOpen, race end and disconnect take the lobby paths (modal plus
    /// close) instead of collapsing to the minimized layout.
    /// </summary>
    private bool isOpenedFromLobby = false;

    /// <summary>
    /// One-shot flag read by the next non-refocusing rebuild, which scrolls to the player once and
    /// then clears it.
    /// </summary>
    private bool wasManuallyOpenedFromLobby = false;

    private Vector3 betLabelPosition;

    //blocker
    private bool blockUserFocusOnBoard = false;

    private Coroutine blockingCoroutine;

    // darkening items
    [SerializeField] private Material darkeningMaterial;
    [SerializeField] private Material[] textsMaterialsToDarken;
    [SerializeField] private Material rendererMat;

    private void Awake()
    {
        // Every instance starts in the minimized layout; setRaceManager relies on this, because
        // its first poll does nothing there.
        currentActiveStateObject = minimizedState;

        minimizedStateExpandButton.OnClick += onMinimizedStateExpandClick;

        semiMinimizedStateExpandButton.OnClick += onSemiStateExpandClick;

        semiMinimizedStateCollapseButton.OnClick += onSemiStateCollapseClick;

        fullyOpenedStateCollapseButton.OnClick += onFullyOpenedStateCollapseClick;

        rankButton.OnClick += onRankClick;

        prizesButton.OnClick += onPrizesClick;

        topThreeButton.OnClick += onTopThreeClick;

        infoButton.OnClick += onInfoClick;

        infoCloseButton.OnClick += onCloseInfoClick;

        fullyCloseButton.OnClick += onFullyCloseLobbyButton;

        minimizedStateRaceEndedButton.OnClick += onRaceEnded;

        disconnectedButton.OnClick += onDisconnectedClick;

        // A tap on the full-screen mask behaves like the close button, closing the lobby panel
        // when the user taps outside it.
        screenButton.OnClick += onFullyCloseLobbyButton;

        // The mask stays hidden until setLobbyStateOpen shows it, so taps are not caught outside
        // lobby mode.
        screenButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs the race manager to be set already, because the expand step below builds rows from it.
    /// </summary>
    public void setLeaderboardInitialState()
    {
        //set minimized state to be off screen
        Vector3 previousPosition = minimizedState.transform.localPosition;
        // Moves the minimized layer right by its own width plus 15. The expand below moves it back
        // left by the same amount, so both end where it started while the semi layer slides in.
        minimizedState.transform.localPosition = previousPosition + new Vector3(minimizedState.GetComponent<tk2dSprite>().GetBounds().extents.x * 2f + 15f, 0f, 0f);

        //play open animation
        onMinimizedStateExpandClick();
    }

    /// <summary>
    /// Reaches the semi layout by refreshing its texts, building its rows focused on the player,
    /// and then sliding. Old rows are not destroyed on this path, because the minimized-to-semi
    /// pair is left out of the completion check in leaderboardLayersExpand.
    /// </summary>
    private void onMinimizedStateExpandClick()
    {
        currentActiveStateObject = semiMinimizedState;

        updateVisualsOnCurrentState();

        // Rows are built before the slide starts, so the layer arrives already filled.
        generateScrollableArea(true);

        leaderboardLayersExpand(semiMinimizedState, minimizedState);
    }

    private void onSemiStateExpandClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "CLICK MORE" } });
		currentActiveStateObject = fullyOpenedState;

        updateVisualsOnCurrentState();

        generateScrollableArea(true);

        leaderboardLayersExpand(fullyOpenedState, semiMinimizedState);
    }

    private void onSemiStateCollapseClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "MINIMISE RACE" } });
		// The current rows are queued for destruction; the completion handler of the collapse
		// slide removes them, and no rebuild happens because the minimized layout shows no rows.
		destroyList = leaderboardPlayersObjects;

        currentActiveStateObject = minimizedState;

        leaderboardLayersExpand(minimizedState, semiMinimizedState, true);
    }

    /// <summary>
    /// Rebuilds rows with the semi prefab before sliding back. The full-layout rows parked in
    /// destroyList are removed once the outgoing layer finishes.
    /// </summary>
    private void onFullyOpenedStateCollapseClick()
    {
        currentActiveStateObject = semiMinimizedState;

        updateVisualsOnCurrentState();

        generateScrollableArea(true);

        leaderboardLayersExpand(semiMinimizedState, fullyOpenedState, true);
    }

    /// <summary>
    /// Slides the opened layer left by its width plus 15 over 0.25 s, undoing the 0.5 s slide from
    /// setLobbyStateOpen. Calls made while a lobby tween is still running are ignored.
    /// </summary>
    private void onFullyCloseLobbyButton()
    {
        if (wasLobbyTweenFinished)
        {
            screenButton.gameObject.SetActive(false);
            isSlidingAnimationRunning = true;
            wasLobbyTweenFinished = false;
            isRaceLeaderboardVisibleOnLobby = false;

            var tween = fullyOpenedState.transform.localPositionTo(
                0.25f,
                new Vector3(-(fullyOpenedState.GetComponent<tk2dSprite>().GetBounds().extents.x * 2f + 15f), 0f, 0f),
                true);
            tween.setOnCompleteHandler(
                (tweenRef) =>
                    {
                        // Rows and the info screen are cleared only after the layer is out of
                        // view, so nothing vanishes while it is still sliding.
                        destroyPreviousList();
                        onCloseInfoClick();
                        wasLobbyTweenFinished = true;
                        isSlidingAnimationRunning = false;
                    });
            Go.addTween(tween);
        }
    }

    /// <summary>
    /// Both tweens are relative (last argument true). The incoming layer moves right by its width
    /// plus 15 and the outgoing one moves left by its own width plus 15, so an expand and its
    /// matching collapse cancel out. Example: for a 200-unit-wide layer, the incoming layer shifts
    /// +215 and the outgoing one shifts -215.
    /// </summary>
    private void leaderboardLayersExpand(GameObject layerToSWitchTo, GameObject layerToSwitchFrom, bool shouldCollapse = false)
    {
        isSlidingAnimationRunning = true;
        var tween = layerToSWitchTo.transform.localPositionTo(
            0.25f,
            new Vector3(layerToSWitchTo.GetComponent<tk2dSprite>().GetBounds().extents.x * 2f + 15f, 0f, 0f),
            true);
        var tween2 = layerToSwitchFrom.transform.localPositionTo(
            0.25f,
            new Vector3(-(layerToSwitchFrom.GetComponent<tk2dSprite>().GetBounds().extents.x * 2f + 15f), 0f, 0f),
            true);

        // Only the outgoing tween signals completion, so the sliding flag clears when that layer
        // is done, even if the incoming tween in the parallel case is still moving.
        tween2.setOnCompleteHandler(
       (tweenRef) =>
           {
               // Of the transitions requested in this class, only minimized-to-semi skips
               // destroying the parked rows. Every other pair removes them here.
               if ((layerToSWitchTo.Equals(semiMinimizedState) && layerToSwitchFrom.Equals(fullyOpenedState)) ||
                   (layerToSWitchTo.Equals(fullyOpenedState) && layerToSwitchFrom.Equals(semiMinimizedState)) || 
                   (layerToSWitchTo.Equals(minimizedState) && layerToSwitchFrom.Equals(semiMinimizedState)) ||
                   (layerToSWitchTo.Equals(minimizedState) && layerToSwitchFrom.Equals(fullyOpenedState)))
               {
                   destroyPreviousList();
               }
               
               onCloseInfoClick();
               isSlidingAnimationRunning = false; });

        // When collapsing, the chain runs the outgoing slide first and the incoming one after it.
        // When expanding, both tweens start together.
        if (shouldCollapse)
        {
            var chain = new GoTweenChain();
            chain.append(tween2);
            chain.append(tween);
            chain.play();
        }
        else
        {
            Go.addTween(tween2);
            Go.addTween(tween);
        }
    }

    /// <summary>
    /// Besides storing the manager, it runs one poll at once. In the minimized layout that poll
    /// changes nothing.
    /// </summary>
    public void setRaceManager(RaceManager raceManager)
    {
        this.raceManager = raceManager;
        onRaceInfoPollingSuccess();
    }

    public void updateRaceTimer()
    {
        semiTimerObjectText.text = raceManager.formattedRaceTime;
        fullTimerObjectText.text = raceManager.formattedRaceTime;
    }

    /// <summary>
    /// Outside lobby mode, the expand button is swapped for the race-ended button and the board
    /// later collapses. In lobby mode, a race-ended modal opens and the panel closes. The coroutine
    /// then acts once any slide has finished.
    /// </summary>
    public void onRaceDisabled()
    {
        if (!isOpenedFromLobby)
        {
            isRaceRunning = false;
            minimizedStateExpandButton.gameObject.SetActive(false);
            minimizedStateRaceEndedButton.gameObject.SetActive(true);
        }
        else
        {
            var raceEndedModal = Instantiate(raceEndedPrefab);
            onFullyCloseLobbyButton();         
        }

        StartCoroutine(runOnRaceEndRoutine());
    }

    private void onRaceEnded()
    {
        Instantiate(raceEndedPrefab);
    }
    /// <summary>
    /// Waits frame by frame for any running slide, because starting a second relative tween on the
    /// same layer would leave it off its resting position.
    /// </summary>
    private IEnumerator runOnRaceEndRoutine()
    {
        while (isSlidingAnimationRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!isOpenedFromLobby)
        {
            if (!currentActiveStateObject.Equals(minimizedState))
            {
                destroyList = leaderboardPlayersObjects;
                // The current layer has to be passed as the outgoing layer before the state is
                // reassigned to minimized.
                leaderboardLayersExpand(minimizedState, currentActiveStateObject, true);
                currentActiveStateObject = minimizedState;
            }
        }
        else
        {
            // In lobby mode this runs after the close slide has finished, because
            // onFullyCloseLobbyButton set the sliding flag, and then removes the whole panel at
            // once.
            DestroyImmediate(this.gameObject);
        }
     }

    public void onRaceStart()
    {
        isRaceRunning = true;

        minimizedStateExpandButton.gameObject.SetActive(true);
        minimizedStateRaceEndedButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds rows only while rows are visible. The refocus choice goes by priority: recent
    /// scroll, pending lobby open, rank change, plain refresh. Only a rank change re-centres on the
    /// player, with a tween, and destroys the old rows at once.
    /// </summary>
    public void onRaceInfoPollingSuccess()
    {
        if (currentActiveStateObject.Equals(semiMinimizedState) || currentActiveStateObject.Equals(fullyOpenedState))
        {
            if (blockUserFocusOnBoard)
            {
                generateScrollableArea(false);
            }
            else if (wasManuallyOpenedFromLobby)
            {
                generateScrollableArea(false);
            }
            else if (raceManager.playerRankWasUpdated)
            {
                // The rank flag is cleared before the rebuild, so later polls with no new rank
                // change take the plain refresh path.
                raceManager.ResetRankForNetPoll();
                generateScrollableArea(true, true, true);
            }
            else
            {
                generateScrollableArea(false);
            }

            updateVisualsOnCurrentState();
            setTopThreeMenu();
            setPrizeArea();
        }
    }

    /// <summary>
    /// Numbers with seven or more characters are cut to three leading digits. A decimal point
    /// follows the first group, and M, B, T or Q is appended by length. Example: 1234567 has 7 % 3
    /// = 1, so it becomes "1" + "." + "23" + "M" = "1.23M". 123456789 has 9 % 3 = 0, so it becomes
    /// "123M". 1234567890 becomes "1.23B". Shorter numbers use Tools.getNumericFormatString.
    /// </summary>
    private string getStringForNumber(long numberToStringify)
    {
        string bigNumber = numberToStringify.ToString();
        int bigNumberDigitCount = bigNumber.Length % 3;
        string resultNumberString;

        if (bigNumber.Length >= 7)
        {
            if (bigNumberDigitCount == 0)
            {
                resultNumberString = bigNumber.Substring(0, 3);
            }
            else
            {
                resultNumberString = bigNumber.Substring(0, bigNumberDigitCount) + "." + bigNumber.Substring(bigNumberDigitCount, 3 - bigNumberDigitCount);
            }

            // Any length of 16 or more gets Q, so a 19-digit long such as 1234567890123456789
            // becomes "1.23Q".
            if (bigNumber.Length >= 16)
            {
                resultNumberString = resultNumberString + "Q";
            }
            else if (bigNumber.Length >= 13)
            {
                resultNumberString = resultNumberString + "T";
            }
            else if (bigNumber.Length >= 10)
            {
                resultNumberString = resultNumberString + "B";
            }
            else if (bigNumber.Length >= 7)
            {
                resultNumberString = resultNumberString + "M";
            }
        }
        else
        {
            resultNumberString = Tools.getNumericFormatString((float)numberToStringify);
        }

        return resultNumberString;
    }

    private void OnDestroy()
    {
        minimizedStateExpandButton.OnClick -= onMinimizedStateExpandClick;

        semiMinimizedStateExpandButton.OnClick -= onSemiStateExpandClick;

        semiMinimizedStateCollapseButton.OnClick -= onSemiStateCollapseClick;

        fullyOpenedStateCollapseButton.OnClick -= onFullyOpenedStateCollapseClick;

        rankButton.OnClick -= onRankClick;

        prizesButton.OnClick -= onPrizesClick;

        topThreeButton.OnClick -= onTopThreeClick;

        infoButton.OnClick -= onInfoClick;

        infoCloseButton.OnClick -= onCloseInfoClick;

        fullyCloseButton.OnClick -= onFullyCloseLobbyButton;

        minimizedStateRaceEndedButton.OnClick -= onRaceDisabled;

        // Stops pending focus tweens on the scroll content so they do not run against transforms
        // being destroyed with this panel.
        Go.killAllTweensWithTarget(fullStateScrollableContent.transform);
        Go.killAllTweensWithTarget(semiStateScrollableContent.transform);
    }

    /// <summary>
    /// Parks the current rows in destroyList and builds one row per sorted entry, padding up to
    /// three placeholder rows. It then sets the scroll length and positions the content. The
    /// player's rows stay parked until a transition completes unless shouldDestroyList is set or no
    /// refocus is asked for.
    /// </summary>
    private void generateScrollableArea(bool shouldRefocusBoardOnPlayer, bool shouldDestroyList = false, bool shouldTweenFocus = false)
    {
        destroyList = leaderboardPlayersObjects;
        leaderboardPlayersObjects = new List<GameObject>();
        // Rows are laid out in the order returned here, so position i shows rank i + 1.
        List<RaceManager.PlayerInLeaderBoard> sortedLeaderboard = raceManager.getSortedLeaderBoardDesc();

        int indexOfPlayer = 0;
        Vector3 position;
        GameObject prefabToUse;
        GameObject parentObject;
        float yOffset;
        tk2dUIScrollableArea area;

        // Anything other than the semi layout uses the full prefab, content and spacing.
        if (currentActiveStateObject.Equals(semiMinimizedState))
        {
            prefabToUse = leaderboardPlayerPrefabSemi;
            parentObject = semiStateScrollableContent;
            yOffset = semiStateYOffsetScrollable;
            area = semiStateScrollableArea;
        }
        else
        {
            prefabToUse = leaderboardPlayerPrefabFull;
            parentObject = fullStateScrollableContent;
            yOffset = fullStateYOffsetScrollable;
            area = fullStateScrollableArea;
        }

        // Content position before rebuilding, restored by the non-refocus path so a refresh keeps
        // the user's scroll.
        position = parentObject.transform.localPosition;
        
        for (int i = 0; i < sortedLeaderboard.Count; i++)
        {
            if (sortedLeaderboard[i].isThisTheActualPlayer)
            {
                // One-based rank of the local player. It stays 0 when the player is absent, which
                // sends the focus logic below to its top-of-list branch.
                indexOfPlayer = i + 1;
            }

            GameObject newPlayerObject = Instantiate(prefabToUse);
            leaderboardPlayersObjects.Add(newPlayerObject);
            newPlayerObject.transform.parent = parentObject.transform;
            newPlayerObject.transform.localPosition = new Vector3(0, i * yOffset, 0);
            LeaderboardPlayerScript leaderboardPlayerScript = newPlayerObject.GetComponent<LeaderboardPlayerScript>();

            // Only the top three rows get numbered frames ("frame_1" to "frame_3"). Lower rows
            // keep the prefab frame unless they belong to the player.
            if (i < 3)
            {
                leaderboardPlayerScript.frame.SetSprite("frame_" + (i + 1));
            }
            else
            {
                if (sortedLeaderboard[i].isThisTheActualPlayer)
                {
                    leaderboardPlayerScript.frame.SetSprite("frame_player");
                }
            }
            
            leaderboardPlayerScript.rank.text = (i + 1).ToString();
            leaderboardPlayerScript.score.text = getStringForNumber(sortedLeaderboard[i].playerScore);

            // Names appear only in the full layout, where the player's row reads ME_TEXT on its
            // own strip background. The semi layout only swaps the player's background.
            if (currentActiveStateObject.Equals(fullyOpenedState))
            {
                if (sortedLeaderboard[i].isThisTheActualPlayer)
                {
                    leaderboardPlayerScript.name.text = ME_TEXT;
                    leaderboardPlayerScript.background.SetSprite(ME_BACKGROUND_FULL_STATE);
                }
                else
                {
                    leaderboardPlayerScript.name.text = sortedLeaderboard[i].playerName;
                }
            }
            else
            {
                if (currentActiveStateObject.Equals(semiMinimizedState) && sortedLeaderboard[i].isThisTheActualPlayer)
                {
                    leaderboardPlayerScript.background.SetSprite(ME_BACKGROUND_SEMI_STATE);
                }
            }

            // Without an entry in the sprite dictionary, or with a null avatar, the fallback
            // sprite is shown. The flag is set only when both the sprite and the flag renderer
            // exist, otherwise the prefab's flag stays.
            if (raceManager.IDToSpriteDict.ContainsKey(sortedLeaderboard[i].playerID))
            {
                Sprite playerCurrentSprite = raceManager.IDToSpriteDict[sortedLeaderboard[i].playerID].currentSprite;
                Sprite playerCountrySprite = raceManager.IDToSpriteDict[sortedLeaderboard[i].playerID].countrySprite;

                if (playerCurrentSprite != null)
                {
                    leaderboardPlayerScript.playerPicture.sprite = playerCurrentSprite;
                }
                else
                {
                    leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
                }

                if (playerCountrySprite != null && leaderboardPlayerScript.countryFlag != null)
                {
                    leaderboardPlayerScript.countryFlag.sprite = playerCountrySprite;
                }
            }
            else
            {
                leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
            }

            // Rows from rank 4 down lack the larger top-three frame, so their avatar is moved by
            // the spacing constants.
            if (i >= 3)
            {
                Vector3 pictureOldPosition = leaderboardPlayerScript.playerPicture.transform.localPosition;
                leaderboardPlayerScript.playerPicture.transform.localPosition = new Vector3(pictureOldPosition.x - NORMAL_FRAME_SPACING_FACTOR_X, pictureOldPosition.y - NORMAL_FRAME_SPACING_FACTOR_Y, pictureOldPosition.z);
            }
        }

        // The view always shows at least three rank slots. Missing ranks get a "Searching" name
        // (full layout only), the dash score and the fallback avatar.
        if (sortedLeaderboard.Count < 3)
        {
            for (int i = sortedLeaderboard.Count; i < 3; i++)
            {
                GameObject newPlayerObject = Instantiate(prefabToUse);
                leaderboardPlayersObjects.Add(newPlayerObject);
                newPlayerObject.transform.parent = parentObject.transform;
                newPlayerObject.transform.localPosition = new Vector3(0, i * yOffset, 0);
                LeaderboardPlayerScript leaderboardPlayerScript = newPlayerObject.GetComponent<LeaderboardPlayerScript>();

                leaderboardPlayerScript.frame.SetSprite("frame_" + (i + 1));
                leaderboardPlayerScript.rank.text = (i + 1).ToString();
                leaderboardPlayerScript.score.text = NO_SCORE_STRING;
                if (currentActiveStateObject.Equals(fullyOpenedState))
                {
                    leaderboardPlayerScript.name.text = SEARCHING_FOR_PLAYER;
                }

                leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
            }
        }
        
        float contentLenght;
        // Lists of 0 or 1 entries are treated as 2, so the length stays positive. Example for the
        // semi layout with 10 entries: |(10 - 2.38) * -115| = 876.3. With 1 entry: |(2 - 2.38) *
        // -115| = 43.7.
        if (sortedLeaderboard.Count <= 1)
        {
            contentLenght = 2;
        }
        else
        {
            contentLenght = sortedLeaderboard.Count;
        }

        area.ContentLength = Math.Abs((contentLenght - SEMI_STATE_SPACING_REQUIRED_FACTOR) * yOffset);
        if (shouldRefocusBoardOnPlayer) 
        {
            //maintain orientation
            if (shouldTweenFocus)
            {
                // Returns the content to its pre-rebuild position, so the 0.2 s tween starts from
                // the spot the user was looking at.
                parentObject.transform.localPosition = position;
            }

            GoTween tween = null;
            Vector3 newPosition = Vector3.zero;
            // With one to three entries, all rows fit, so the content sits at the top.
            if (sortedLeaderboard.Count <= 3 && sortedLeaderboard.Count >= 1)
            {
                if (shouldTweenFocus)
                {
                    tween = parentObject.transform.localPositionTo(0.2f, Vector3.zero, false);
                }
                else
                {
                    parentObject.transform.localPosition = Vector3.zero;
                }                    
            }
            else 
            {
                // For a player in the middle, the content scrolls so the player lands in the
                // second slot. Example in the semi layout with the player at rank 5: y = (5 - 2) *
                // 115 = 345, moving the row at -460 to -115.
                if (indexOfPlayer > 2 && indexOfPlayer != sortedLeaderboard.Count)
                {
                    if (shouldTweenFocus)
                    {
                        tween = parentObject.transform.localPositionTo(0.2f, new Vector3(0f, ((indexOfPlayer - 2) * -yOffset), 0f), false);
                    }
                    else
                    {
                        parentObject.transform.localPosition = new Vector3(0f, ((indexOfPlayer - 2) * -yOffset), 0f);
                    }
                }
                else if (indexOfPlayer == sortedLeaderboard.Count && sortedLeaderboard.Count >= 2)
                {
                    if (shouldTweenFocus)
                    {
                        tween = parentObject.transform.localPositionTo(0.2f, new Vector3(0f, ((indexOfPlayer - 3) * -yOffset), 0f), false);
                    }
                    else
                    {
                        parentObject.transform.localPosition = new Vector3(0f, ((indexOfPlayer - 3) * -yOffset), 0f);
                    }                        
                }
                else
                {
                    // Players in the top two, absent players (index 0) and empty lists all go to
                    // the top.
                    if (shouldTweenFocus)
                    {
                        tween = parentObject.transform.localPositionTo(0.2f, Vector3.zero, false);
                    }
                    else
                    {
                        parentObject.transform.localPosition = Vector3.zero;
                    }
                }

                // Starts the focus tween built by one of the three branches above.
                if (shouldTweenFocus && tween != null)
                {
                    Go.addTween(tween);
                }
            }

            // Only the rank-change poll passes true. Other refocusing callers leave the parked
            // rows for the slide completion handler.
            if (shouldDestroyList)
            {
                destroyPreviousList();
            }
        }
        else
        {
            // A pending lobby open scrolls to the player using the same rules as the refocus path,
            // without a tween. A player in the top two keeps the current position, and the flag is
            // cleared so this happens only once.
            if (wasManuallyOpenedFromLobby)
            {
                if (sortedLeaderboard.Count <= 3 && sortedLeaderboard.Count >= 1)
                {
                    parentObject.transform.localPosition = Vector3.zero;
                }
                else if (indexOfPlayer > 2 && indexOfPlayer != sortedLeaderboard.Count)
                {
                    parentObject.transform.localPosition = new Vector3(0f, ((indexOfPlayer - 2) * -yOffset), 0f);
                }
                else if (indexOfPlayer == sortedLeaderboard.Count && sortedLeaderboard.Count >= 2)
                {
                    parentObject.transform.localPosition = new Vector3(0f, ((indexOfPlayer - 3) * -yOffset), 0f);
                }

                wasManuallyOpenedFromLobby = false;
            }
            else
            {
                parentObject.transform.localPosition = position;
            }
                
            // No slide follows a non-refocus rebuild, so the old rows are removed at once.
            destroyPreviousList();
        }
    }

    /// <summary>
    /// The semi layout uses the compact prize pool format. Every other layout writes the full
    /// texts, bet limits and description.
    /// </summary>
    private void updateVisualsOnCurrentState()
    {
        if (currentActiveStateObject.Equals(semiMinimizedState))
        {
            semiMinimizedPrizePoolText.text = getStringForNumber(raceManager.prizePool);
            semiDynamicTitle.text = raceManager.raceTitle;
        }
        else 
        {
            minBetText.text = Tools.getNumericFormatString(raceManager.minimalRaceBet);

            maxBetText.text = Tools.getNumericFormatString(raceManager.maximalRaceBet);

            fullDescription.text = raceManager.raceDescription;

            fullDynamicTitle.text = raceManager.raceTitle;

            fullPrizePoolText.text = Tools.getNumericFormatString(raceManager.prizePool);
        }
    }

    /// <summary>
    /// Destroys the rows in destroyList but leaves the list itself, which may be the same object
    /// that was once leaderboardPlayersObjects.
    /// </summary>
    private void destroyPreviousList()
    {
        foreach (GameObject gameObject in destroyList)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each of the three tab handlers greys out its own button, re-enables the other two and shows
    /// only its own area.
    /// </summary>
    private void onRankClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "CLICK RANKS" } });
		Tools.disableButton(rankButton, "bt_rank_disable");
        Tools.enableButton(prizesButton, "bt_prizes_enable");
        Tools.enableButton(topThreeButton, "bt_topThree_enable");

        topThreeArea.SetActive(false);
        prizeArea.SetActive(false);
        fullStateScrollableArea.gameObject.SetActive(true);
    }

    private void onPrizesClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "CLICK PRIZES" } });
		Tools.disableButton(prizesButton, "bt_prizes_disable");
        Tools.enableButton(rankButton, "bt_rank_enable");
        Tools.enableButton(topThreeButton, "bt_topThree_enable");

        fullStateScrollableArea.gameObject.SetActive(false);
        topThreeArea.SetActive(false);
        // Prize texts are refreshed before the area is shown, so it never opens with stale values.
        setPrizeArea();
        prizeArea.SetActive(true);
    }

    private void onTopThreeClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "CLICK TOP THREE" } });
		Tools.disableButton(topThreeButton, "bt_topThree_disable");
        Tools.enableButton(rankButton, "bt_rank_enable");
        Tools.enableButton(prizesButton, "bt_prizes_enable");
        setTopThreeMenu();

        fullStateScrollableArea.gameObject.SetActive(false);
        prizeArea.SetActive(false);
        topThreeArea.SetActive(true);
    }

    /// <summary>
    /// Fills three fixed podium slots from the sorted leaderboard. Slots beyond the number of
    /// entries show the searching name, the dash score and the fallback avatar. topThreePlayers
    /// needs at least three elements.
    /// </summary>
    private void setTopThreeMenu()
    {
        List<RaceManager.PlayerInLeaderBoard> sortedLeaderboard = raceManager.getSortedLeaderBoardDesc();

        for (int i = 0; i < 3; i++)
        {
            LeaderboardPlayerScript leaderboardPlayerScript = topThreePlayers[i].GetComponent<LeaderboardPlayerScript>();

            if (sortedLeaderboard.Count > i)
            {
                if (sortedLeaderboard[i].isThisTheActualPlayer)
                {
                    leaderboardPlayerScript.name.text = ME_TEXT;
                }
                else
                {
                    leaderboardPlayerScript.name.text = sortedLeaderboard[i].playerName;
                }
                leaderboardPlayerScript.score.text = getStringForNumber(sortedLeaderboard[i].playerScore);

                if (raceManager.IDToSpriteDict.ContainsKey(sortedLeaderboard[i].playerID))
                {
                    Sprite playerSprite = raceManager.IDToSpriteDict[sortedLeaderboard[i].playerID].currentSprite;
                    Sprite playerCountrySprite = raceManager.IDToSpriteDict[sortedLeaderboard[i].playerID].countrySprite;

                    if (playerSprite != null)
                    {
                        leaderboardPlayerScript.playerPicture.sprite = playerSprite;
                    }
                    else
                    {
                        leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
                    }

                    if(playerCountrySprite != null && leaderboardPlayerScript.countryFlag != null)
                    {
                        leaderboardPlayerScript.countryFlag.sprite = playerCountrySprite;
                    }                   
                }
                else
                {
                    leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
                }
            }
            else
            {
                leaderboardPlayerScript.name.text = SEARCHING_FOR_PLAYER;
                leaderboardPlayerScript.score.text = NO_SCORE_STRING;
                leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
            }
        }
    }

    /// <summary>
    /// Writes each prize with the compact number format. prizeAreaRankings needs at least as many
    /// entries as the manager's prize array.
    /// </summary>
    private void setPrizeArea()
    {
        for (int i = 0; i < raceManager.prizesArray.Length; i++)
        {
            prizeAreaRankings[i].text = getStringForNumber(raceManager.prizesArray[i]);
        }
    }

    private void onInfoClick()
    {
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() { { "INTERACTION", "INFO SCREEN PRESS" } });

        infoScreen.SetActive(true);
    }

    private void onCloseInfoClick()
    {
        infoScreen.SetActive(false);
    }

    public void onSpinPressed()
    {
        StartCoroutine(spinPressedRoutine());
    }

    /// <summary>
    /// Waits until no slide is running, then collapses the full layout back to semi. Other layouts
    /// are left as they are.
    /// </summary>
    private IEnumerator spinPressedRoutine()
    {
        while (isSlidingAnimationRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        if (currentActiveStateObject.Equals(fullyOpenedState))
        {
            onFullyOpenedStateCollapseClick();
        }
    }

    /// <summary>
    /// Sets the grayscale shader value to 1 on the board materials. These are shared Material
    /// assets, so every renderer using them turns grey. It then swaps the tooltip sprite, flashes
    /// it and plays the optional sound. Nothing happens once the race is no longer running.
    /// </summary>
    public void showPlayerOutOfBetRange()
    {
        if (isRaceRunning)
        {
            darkeningMaterial.SetFloat("_GrayScale", 1f);
            rendererMat.SetFloat("_GrayScale", 1f);
            for (int i = 0; i < textsMaterialsToDarken.Length; i++)
            {
                textsMaterialsToDarken[i].SetFloat("_GrayScale", 1f);
            }

            bettingRangeObject.GetComponent<tk2dSprite>().SetSprite("bet_out_of_range");
            
            runBetEligibilityTween();

            if (bettingOutRangeSound != null)
            {
                SoundManager.sharedManager().playEffect(bettingOutRangeSound, null);
            }
        }       
    }

    /// <summary>
    /// Mirror of showPlayerOutOfBetRange: resets the grayscale value to 0 and shows the in-range
    /// sprite and sound.
    /// </summary>
    public void showPlayerInBetRange()
    {
        if (isRaceRunning)
        {
            darkeningMaterial.SetFloat("_GrayScale", 0f);
            rendererMat.SetFloat("_GrayScale", 0f);

            for (int i = 0; i < textsMaterialsToDarken.Length; i++)
            {
                textsMaterialsToDarken[i].SetFloat("_GrayScale", 0f);
            }

            bettingRangeObject.GetComponent<tk2dSprite>().SetSprite("bet_in_range");

            runBetEligibilityTween();

            if (bettingInRangeSound != null)
            {
                SoundManager.sharedManager().playEffect(bettingInRangeSound, null);
            }
            
        }
    }

    /// <summary>
    /// Same grayscale toggle as the bet-range methods, without the tooltip or sound, and also
    /// skipped while the race is not running.
    /// </summary>
    public void grayOutLeaderboardOnMachineEnter(bool shouldGrayOut)
    {
        if (isRaceRunning)
        {
            if (shouldGrayOut)
            {
                darkeningMaterial.SetFloat("_GrayScale", 1f);
                rendererMat.SetFloat("_GrayScale", 1f);
                for (int i = 0; i < textsMaterialsToDarken.Length; i++)
                {
                    textsMaterialsToDarken[i].SetFloat("_GrayScale", 1f);
                }
            }
            else
            {
                darkeningMaterial.SetFloat("_GrayScale", 0f);
                rendererMat.SetFloat("_GrayScale", 0f);
                for (int i = 0; i < textsMaterialsToDarken.Length; i++)
                {
                    textsMaterialsToDarken[i].SetFloat("_GrayScale", 0f);
                }
            } 
        }     
    }

    /// <summary>
    /// The tooltip is not flashed in the minimized layout. Earlier fades on the sprite are killed,
    /// so repeated calls restart the sequence. It fades in over 0.3 s, holds for 3 s and fades out
    /// over 0.3 s, 3.6 s in all.
    /// </summary>
    private void runBetEligibilityTween()
    {
        if (currentActiveStateObject.Equals(minimizedState))
        {
            return;
        }

        tk2dSprite sprite = bettingRangeObject.GetComponent<tk2dSprite>();
        Go.killAllTweensWithTarget(sprite);

        var chain = new GoTweenChain();
        var tweenFadeIn = GoKitExtensions.Fade(sprite, 0.3f, 1f);
        var tweenFadeOut = GoKitExtensions.Fade(sprite, 0.3f, 0f);

        chain.append(tweenFadeIn).appendDelay(3f).append(tweenFadeOut);
        chain.play();
    }

    public void setBetLabelPositionForBetEligibilityTooltip(Vector3 betLabelPosition)
    {
        // World position 20 units above the given label, with z forced to 0.
        bettingRangeObject.transform.position = new Vector3(betLabelPosition.x, betLabelPosition.y + 20f, 0f);
    }

    //lobby stuff

    public void setLobbyStateOpen()
    {
        // This switches race end and disconnect handling to the lobby paths for the rest of this
        // panel's life, because nothing here clears it.
        isOpenedFromLobby = true;

        // In the lobby, the fully opened layer closes through the close button instead of
        // collapsing to semi.
        if (!fullyCloseButton.gameObject.activeSelf)
        {
            fullyCloseButton.gameObject.SetActive(true);
            fullyOpenedStateCollapseButton.gameObject.SetActive(false);
        }

        if (wasLobbyTweenFinished)
        {
            // Acts as a toggle. The first call opens the panel and arms the one-shot
            // scroll-to-player for the next poll, and a second call closes it through
            // onFullyCloseLobbyButton.
            if (!isRaceLeaderboardVisibleOnLobby)
            {
                isRaceLeaderboardVisibleOnLobby = true;
                screenButton.gameObject.SetActive(true);
                wasManuallyOpenedFromLobby = true;
            }
            else
            {
                isRaceLeaderboardVisibleOnLobby = false;
                onFullyCloseLobbyButton();
                return;
            }
                
            isSlidingAnimationRunning = true;
            wasLobbyTweenFinished = false;
            // The state is set before the slide, so polls that arrive during the 0.5 s tween
            // already build full-layout rows.
            currentActiveStateObject = fullyOpenedState;

            fullyOpenedStateCollapseButton.gameObject.SetActive(false);
            fullyCloseButton.gameObject.SetActive(true);

            var tween = fullyOpenedState.transform.localPositionTo(
            0.5f,
            new Vector3(fullyOpenedState.GetComponent<tk2dSprite>().GetBounds().extents.x * 2f + 15f, 0f, 0f),
            true);
            tween.setOnCompleteHandler(
                (tweenRef) =>
                    {
                        wasLobbyTweenFinished = true;
                        isSlidingAnimationRunning = false;
                    });

            Go.addTween(tween);
        }
    }

    /// <summary>
    /// In the lobby, a visible panel shows the no-connection modal and closes; a hidden one is left
    /// alone. Otherwise any open layout collapses once its slide ends, and the minimized layer
    /// switches to its disconnected sprite, with only the disconnected button active.
    /// </summary>
    public void handleMidRaceDisconnect()
    {
        if (isOpenedFromLobby)
        {
            if (isRaceLeaderboardVisibleOnLobby)
            {
                isRaceLeaderboardVisibleOnLobby = false;
                Instantiate(noConnectionPrefab);
                onFullyCloseLobbyButton();
            }
        }
        else
        {
            if (!currentActiveStateObject.Equals(minimizedState))
            {
                StartCoroutine(disconnectRoutine());
            }
                
            minimizedStateExpandButton.gameObject.SetActive(false);
            minimizedStateRaceEndedButton.gameObject.SetActive(false);
            minimizedState.GetComponent<tk2dSprite>().SetSprite(MINIMIZED_NO_CONNECTION_SPRITE_NAME);
            disconnectedButton.gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// Waits for any running slide before collapsing, because relative tweens that overlapped would
    /// leave layers out of place.
    /// </summary>
    private IEnumerator disconnectRoutine()
    {
        while (isSlidingAnimationRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        destroyList = leaderboardPlayersObjects;
        leaderboardLayersExpand(minimizedState, currentActiveStateObject, true);
        currentActiveStateObject = minimizedState;
    }

    private void onDisconnectedClick()
    {
        Instantiate(noConnectionPrefab);
    }

    /// <summary>
    /// Undoes the disconnected look. Which minimized button comes back depends on whether the
    /// manager reports the race as enabled.
    /// </summary>
    public void runConnectedBack()
    {
        disconnectedButton.gameObject.SetActive(false);
        minimizedState.GetComponent<tk2dSprite>().SetSprite(MINIMIZED_AVAILABLE_CONNECTION_SPRITE_NAME);
        if (raceManager.isRaceEnabled)
        {
            minimizedStateExpandButton.gameObject.SetActive(true);
        }
        else
        {
            minimizedStateRaceEndedButton.gameObject.SetActive(true);
        }
    }

    public bool isCurrentStateMinimized()
    {
        return currentActiveStateObject.Equals(minimizedState);
    }

    /// <summary>
    /// Each scroll restarts the five-second window, so refocusing resumes five seconds after the
    /// last scroll.
    /// </summary>
    public void onScrollableAreaScroll()
    {
        if (blockingCoroutine != null)
        {
            StopCoroutine(blockingCoroutine);
        }

        blockingCoroutine = StartCoroutine(countScrollDelay());
    }

    private IEnumerator countScrollDelay()
    {
        blockUserFocusOnBoard = true;

        yield return new WaitForSeconds(5f);

        blockUserFocusOnBoard = false;
    }
}
}
