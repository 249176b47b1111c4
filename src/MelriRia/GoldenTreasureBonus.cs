/*
 * Runs a row-by-row pick game. After the start tap, a selector highlights one row of five tiles at
 * a time; the player picks a tile and it reveals that row's preset reward. Once the rewards run
 * out, one extra row reveals the multiplier or an end graphic, unless six rewards fill every row.
 * A summary screen then shows the total, and collecting it runs the startBonus callback.
 * runGameLoop drives the flow and polls waitingForPlayerAction, which onTileClick clears after
 * storing the pick in chosenTile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class GoldenTreasureBonus : MonoBehaviour
    {

        public GoldenTreasureBonusTile[] tilesArray;

        public Color targetSelectorColor;
        
        public tk2dUIItem startButton;

        /// <summary>
        /// The selector moves up by this many local units for each row after the first.
        /// </summary>
        public float yValueToMove = 102.5f;

        private bool isBonusRunning;
        private System.Action onBonusEndAction;
        private int bonusMultiplier = 1;

        public GameObject lineSelector;
        private Material lineSelectorMat;

        private bool waitingForPlayerAction = false;
        private GoldenTreasureBonusTile chosenTile = null;

        private List<int> rewardsList;

        private bool useMultiplier;
        private long averageBet;

        public GameObject introLayer;
        public GameObject summaryScreenPrefab;

        public AudioClip pickWithWinSound;
        public AudioClip pickWithLoseSound;
        public AudioClip pickWithMultiplierSound;

        public AudioClip backgroundMusic;
        public AudioClip winScreenStartSound;
        
        /// <summary>
        /// rewards supplies one value per row in order; multiplier and averageBonusBet only feed
        /// the closing tile and the summary.
        /// </summary>
        public void startBonus(bool hasMultiplier, System.Action onBonusEnd, List<int> rewards, int multiplier, long averageBonusBet)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

            averageBet = averageBonusBet;
            useMultiplier = hasMultiplier;
            bonusMultiplier = multiplier;
            // Renderer.material gives this renderer its own material instance, so the tint tweens
            // affect only this selector; OnDestroy destroys that instance.
            lineSelectorMat = lineSelector.GetComponent<Renderer>().material;

            onBonusEndAction = onBonusEnd;

            foreach(GoldenTreasureBonusTile tile in tilesArray)
            {
                tile.onTileClick += onTileClick;
            }

            rewardsList = rewards;
            // Every tile starts disabled; enableCurrentRow unlocks one row at a time.
            disableBoardButtons();
            // The start button pulses to 1.1 scale and back, and the click handler is attached
            // only after the pulse ends.
            new GoTweenChain()
                .append(Go.to(startButton.gameObject.transform, .3f, new GoTweenConfig().scale(new Vector3(1.1f, 1.1f, 1f))))
                .append(Go.to(startButton.gameObject.transform, .05f, new GoTweenConfig().scale(Vector3.one)))
                .setOnCompleteHandler((t) =>
                {
                    startButton.OnClick += (() => { onStartClick(); });
                })
                .play();
        }

        private void onStartClick()
        {
            startButton.enabled = false;
            Tools.fadeOutRecursively(introLayer.transform, .4f, 0f, () => { introLayer.SetActive(false); });
            StartCoroutine(runGameLoop());
        }

        public IEnumerator runGameLoop()
        {
            isBonusRunning = true;

            // Set when the reward list is used up; the next row then reveals the closing tile
            // instead of a reward, and the loop stops after it.
            bool shouldEndBonusNextChoice = false;
            int currentRow = 0;

            while (isBonusRunning)
            {
                // The selector fades to black, moves up one row (not before the first), then fades
                // back to the target color; each fade waits 0.35 s.
                yield return StartCoroutine(changeSelectorState(false));

                if (currentRow != 0)
                {
                    lineSelector.transform.localPosition =  lineSelector.transform.localPosition + new Vector3(0, yValueToMove, 0);
                }

                yield return StartCoroutine(changeSelectorState(true));

                waitingForPlayerAction = true;
                enableCurrentRow(currentRow);
                
                // Polls once per frame until onTileClick records the picked tile.
                while (waitingForPlayerAction)
                {
                    yield return new WaitForEndOfFrame();
                }

                yield return StartCoroutine(showTileRoutine(currentRow, shouldEndBonusNextChoice));

                // Trace with three rewards: rows 0 to 2 reveal rewards, row 2 sets
                // shouldEndBonusNextChoice, and row 3 reveals the closing tile and ends the loop.
                // With six rewards, row 5 ends the loop with no closing tile. The list must not be
                // empty, since row 0 reads rewardsList[0].
                if (currentRow == rewardsList.Count -1)
                {
                    if (currentRow == 5)
                    {
                        isBonusRunning = false;
                    }
                    else
                    {
                        shouldEndBonusNextChoice = true;
                        currentRow++;
                    }
                }
                else
                {
                    if (shouldEndBonusNextChoice)
                    {
                        isBonusRunning = false;
                    }

                    currentRow ++;
                }
            }

            yield return new WaitForSeconds(2f);
            GameObject summaryScreen = Instantiate(summaryScreenPrefab);

            // Sum of the per-row rewards; the closing tile adds nothing to it.
            long bonusChoiceTotalValue = 0;
            foreach (int i in rewardsList)
            {
                bonusChoiceTotalValue += i;
            }

            SoundManager.sharedManager().StopSecondryBackgroundMusic();
            SoundManager.sharedManager().playEffect(winScreenStartSound);

            // Example: rewards 2, 3 and 5 with multiplier 3 and averageBet 100 give 10 * 3 * 100 =
            // 3000. Without the multiplier, the summary gets 0 as multiplier and 10 * 100 = 1000.
            if (useMultiplier)
            {
                summaryScreen.GetComponent<NightOfTheWolfBonusSummary>().runSummary(bonusMultiplier, bonusChoiceTotalValue, bonusChoiceTotalValue * bonusMultiplier * averageBet, averageBet);
            } else
            {
                summaryScreen.GetComponent<NightOfTheWolfBonusSummary>().runSummary(0, bonusChoiceTotalValue, bonusChoiceTotalValue * averageBet, averageBet);
            }

            // Collecting closes the summary screen before the end callback runs.
            summaryScreen.GetComponent<NightOfTheWolfBonusSummary>().collect.OnClick += () =>
            {
                summaryScreen.GetComponent<Screen>().Close();
                onSummaryCollect();
            };
        }

        private IEnumerator changeSelectorState(bool isOn)
        {
            if (isOn)
            {
                // Tweens the shader's _TintColor over 0.35 s; the wait below matches it, so
                // callers resume once the fade is done.
                Go.to(lineSelectorMat, .35f, new GoTweenConfig().materialColor(targetSelectorColor, "_TintColor", false));
            } else
            {
                Go.to(lineSelectorMat, .35f, new GoTweenConfig().materialColor(Color.black, "_TintColor", false));
            }

            yield return new WaitForSeconds(.35f);
        }

        private void onTileClick(GoldenTreasureBonusTile tile)
        {
            // Disables every tile at once so a second tap cannot replace chosenTile before the
            // reveal.
            disableBoardButtons();
            chosenTile = tile;
            waitingForPlayerAction = false;
        }

        private void enableCurrentRow(int currentRow)
        {
            disableBoardButtons();

            // tilesArray holds five tiles per row, so row r uses indices r*5 to r*5+4.
            for (int i = 0; i < 5; i++)
            {
                tilesArray[currentRow*5 + i].enableTile();
            }
        }

        private void disableBoardButtons()
        {
            for (int i = 0; i < tilesArray.Length; i++)
            {
                tilesArray[i].disableTile();
            }
        }

        private IEnumerator showTileRoutine(int currentRow, bool shouldEndBonusNow)
        {
            // On the closing row the picked tile shows the multiplier if one is in play, otherwise
            // the end graphic; on other rows it shows that row's reward.
            if (shouldEndBonusNow)
            {
                if (useMultiplier)
                {
                    SoundManager.sharedManager().playEffect(pickWithMultiplierSound);
                    yield return StartCoroutine(chosenTile.showEndTileMultiplier(bonusMultiplier));
                }
                else
                {
                    SoundManager.sharedManager().playEffect(pickWithLoseSound);
                    yield return StartCoroutine(chosenTile.showEndBonusNonMultiplier());
                }

            } else
            {
                SoundManager.sharedManager().playEffect(pickWithWinSound);
                yield return StartCoroutine(chosenTile.showTileWin(rewardsList[currentRow]));
            }
        }

        private void OnDestroy()
        {
            // Destroys the material instance created through Renderer.material in startBonus.
            Destroy(lineSelectorMat);
        }

        private void onSummaryCollect()
        {
            if (onBonusEndAction != null)
            {
                onBonusEndAction();
            }
        }
    }
}
