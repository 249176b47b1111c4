/*
 * One pickable tile of the pick game: its button forwards clicks through onTileClick, and three
 * coroutines reveal a reward, a multiplier or an end graphic. Each reveal turns on holeBackground
 * and fades its sprite or text in from transparent. The caller yields on the coroutine until the
 * animation has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;


namespace MelriRia
{
    public class GoldenTreasureBonusTile : MonoBehaviour
    {

        public System.Action<GoldenTreasureBonusTile> onTileClick;

        public tk2dUIItem tileButton;
        public GameObject content;
        public GameObject holeBackground;

        public GameObject pointsPrefab;
        public GameObject multiplierPrefab;

        private const string winSpriteName = "win";
        private const string loseSpriteName = "lose";

        /// <summary>
        /// Starts disabled so the tile ignores taps until the bonus enables its row; the click
        /// handler is wired only once here.
        /// </summary>
        private void Awake()
        {
            tileButton.enabled = false;
            tileButton.OnClick += tileClick;
        }

        private void tileClick()
        {
            if (onTileClick != null)
            {
                onTileClick(this);
            }
        }

        public void enableTile()
        {
            tileButton.enabled = true;
        }

        public void disableTile()
        {
            tileButton.enabled = false;
        }

        /// <summary>
        /// Takes about one second: the win sprite fades in over 0.5 s, then a score label spawned
        /// 50 units above the tile slides down while the sprite fades back out.
        /// </summary>
        public IEnumerator showTileWin(int winAmount)
        {
            holeBackground.SetActive(true);

            var sprite = content.GetComponent<tk2dSprite>();
            sprite.SetSprite(winSpriteName);
            sprite.color = new Color(1, 1, 1, 0);

            content.SetActive(true);
            Go.addTween(sprite.Fade(.5f, 1f));
            yield return new WaitForSeconds(.5f);

            GameObject scoreLayer = Instantiate(pointsPrefab);
            scoreLayer.GetComponentInChildren<TextMeshPro>().text = winAmount.ToString();
            scoreLayer.transform.parent = this.transform;
            scoreLayer.transform.position = transform.position + new Vector3(0, 50, 0);

            // The final true makes the target an offset from the label's current position, moving
            // it down by 50.
            Go.addTween(scoreLayer.transform.localPositionTo(.5f, new Vector3(0, -50f, 0), true));
            Go.addTween(sprite.Fade(.5f, 0f));
            yield return new WaitForSeconds(.5f);
        }

        public IEnumerator showEndTileMultiplier(int bonusMultiplier)
        {
            holeBackground.SetActive(true);
            

            GameObject multiplierLayer = Instantiate(multiplierPrefab);
            TextMeshPro text = multiplierLayer.GetComponentInChildren<TextMeshPro>();
            // Shows the multiplier as, for example, 3X, starting transparent and fading in over
            // 0.5 s; the label stays on the tile.
            text.text = bonusMultiplier.ToString() + "X";
            text.color = new Color(1, 1, 1, 0);

            multiplierLayer.transform.parent = this.transform;
            multiplierLayer.transform.position = transform.position;

            Go.addTween(text.Fade(.5f, 1f));
            yield return new WaitForSeconds(.5f);
        }

        public IEnumerator showEndBonusNonMultiplier()
        {
            holeBackground.SetActive(true);

            var sprite = content.GetComponent<tk2dSprite>();
            sprite.SetSprite(loseSpriteName);
            sprite.color = new Color(1, 1, 1, 0);

            content.SetActive(true);
            Go.addTween(sprite.Fade(.5f, 1f));
            // Waits a full second although the fade takes 0.5 s, holding the end graphic on screen
            // before the caller moves on.
            yield return new WaitForSeconds(1f);
        }


    }
}
