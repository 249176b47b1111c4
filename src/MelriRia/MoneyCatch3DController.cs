/*
 * Runs a money-catch bonus. SetupBonus supplies the catch count, the ordered prize list, the end
 * callback and the animator; the play button then starts the fan animation and spawns a field of
 * bills that Update keeps pushing with random forces. Each tapped bill takes the next prize from
 * the list, tweens the score up and is replaced, so the field stays at MAX_NUM_OF_BILLS. When the
 * catches run out, endExperienceCoroutine stops the motion, fades the bills and end screen, closes
 * the Screen and reports the final score. SetupBonus must run before the play button is pressed,
 * since the animator is first used there.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
    public class MoneyCatch3DController : MonoBehaviour
    {
        [SerializeField]
        TextMeshPro m_RemainingCatchesText;
        [SerializeField]
        TextMeshPro m_ScoreText;
        [SerializeField]
        private tk2dUIItem m_BillPrefab;
        [SerializeField]
        private GameObject m_Particles;
        [SerializeField]
        PointsTween m_Points;
        [SerializeField]
        private GameObject InstructionsScreen;
        [SerializeField]
        private GameObject EndScreen;
        [SerializeField]
        private tk2dUIItem m_PlayButton;
        [SerializeField]
        private AudioClip m_MoneyPickEffect;
        [SerializeField]
        int MAX_NUM_OF_BILLS = 20;
        [SerializeField]
        float Force = 50f;
        [SerializeField]
        float ForceVectorMagnitude = 100f;
        float BillZOrder = -3f;
        [SerializeField]
        private AudioClip BackgroundSoundEffect;
        AudioSource BackgroundSoundLooped;
        
        int m_Score;
        int m_NumberOfCurrentBills;
        Screen m_Screen;
        System.Action<int> m_OnBonusEnded;
        List<int> m_Results;
        /// <summary>
        /// Holds the live bills and their bodies; Update pushes only these. Caught bills are
        /// removed here but stay in m_BillSprites.
        /// </summary>
        Dictionary<tk2dUIItem, Rigidbody> m_ButtonToRigidBodyDict;
        List<tk2dSprite> m_BillSprites;
        GoTween m_ScoreTween;
        /// <summary>
        /// Blocks taps while a catch is being handled and before any bills exist.
        /// </summary>
        bool m_CanCatch;
        Animator m_Animator;

        #region Score Tweening

        public int ScoreProp
        {
            get { return m_Score; }
            set
            {
                m_Score = value;
                m_ScoreText.text = m_Score.ToString();
            }
        }

        #endregion
        
        int m_NumberOfCatches;
        private int NumberOfCatches
        {
            get { return m_NumberOfCatches; }
            set
            {
                m_NumberOfCatches = value ;
                m_RemainingCatchesText.text = m_NumberOfCatches.ToString();
            }
        }

        void Awake()
        {
            EndScreen.SetActive(false);
            InstructionsScreen.SetActive(true);
            m_Screen = GetComponent<Screen>();
            m_BillSprites = new List<tk2dSprite>();
            m_ButtonToRigidBodyDict = new Dictionary<tk2dUIItem, Rigidbody>();
            ScoreProp = 0;
            NumberOfCatches = 0;
            BackgroundSoundLooped = SoundManager.sharedManager().PlayEffectLooped(BackgroundSoundEffect);
            m_PlayButton.OnClick += onPlayButtonClicked;
        }

        void Update()
        {
            foreach (tk2dUIItem item in m_ButtonToRigidBodyDict.Keys)
            {
                // Sets z from the bill's x scale, so a bill scaled 1 sits at -4 and one scaled 0.5
                // at -3.5.
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, BillZOrder - (item.transform.localScale.x));
                // Gives a fresh random push each frame; with the defaults, each axis gets up to
                // ±100 * 50 = ±5000. Setting Force to 0 at the end stops this.
                Vector3 force = new Vector3(Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude), Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude));
                force *= Force;
                m_ButtonToRigidBodyDict[item].AddForce(force);
            }

            if (!bonusEnded && m_BillSprites != null)
            {
                for (int i = 0; i < m_BillSprites.Count; i++)
                {
                    // Caught bills are destroyed but stay in the list; Unity's bool check on a
                    // destroyed object returns false, so they are skipped.
                    if (m_BillSprites[i])
                    {
                        // Greys each bill by its x scale, so scale 0.5 gives (0.5, 0.5, 0.5). This
                        // stops once the bonus ends, so the full alpha set here does not overwrite
                        // the fade tweens.
                        m_BillSprites[i].color = new Color(m_BillSprites[i].transform.localScale.x, m_BillSprites[i].transform.localScale.x, m_BillSprites[i].transform.localScale.x);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the instructions for good and fills the field. It uses m_Animator, so SetupBonus
        /// must have run first.
        /// </summary>
        void onPlayButtonClicked()
        {
            m_PlayButton.enabled = false;
            Destroy(InstructionsScreen);

            m_Animator.ResetTrigger("FanAnimation");
            m_Animator.SetTrigger("FanAnimation");

            instantiateBills(MAX_NUM_OF_BILLS);
        }

        public void SetupBonus(int numberOfCatches, List<int> results, System.Action<int> onBonusEnded, Animator animator)
        {
            m_Animator = animator;

            m_Results = results;
            NumberOfCatches = numberOfCatches;
            m_OnBonusEnded = onBonusEnded;
        }
        
        /// <summary>
        /// Instantiates the bills.
        /// </summary>
        /// <param name="numOfBills">The num of bills.</param>
        void instantiateBills(int numOfBills)
        {
            // The count is raised before spawning, so checkIfNeedInstantiateMoreBills sees the new
            // total.
            m_NumberOfCurrentBills += numOfBills;
            for (int i = 0; i < numOfBills; ++i)
            {
                tk2dUIItem item =((GameObject)Instantiate(m_BillPrefab.gameObject)).GetComponent<tk2dUIItem>();
                m_BillSprites.Add(item.GetComponent<tk2dSprite>());
                item.transform.SetParent(this.transform, false);
                // Spawns above the field at a random x from -400 to 399, since the integer
                // Random.Range excludes its maximum.
                item.transform.localPosition = new Vector3(Random.Range(-400, 400), 300, -3f);
                item.OnDownUIItem += onCatchBill;
                m_ButtonToRigidBodyDict.Add(item, item.GetComponent<Rigidbody>());
            }

            m_CanCatch = true;
        }

        /// <summary>
        /// Called when a Bill is caught.
        /// </summary>
        /// <param name="bill">The tk2dUIItem of the Bill.</param>
        void onCatchBill(tk2dUIItem bill)
        {
            // Ignores taps while the previous catch is still being handled.
            if (!m_CanCatch)
                return;
            
            bill.enabled = false;

            // Prizes are taken in order from the front of m_Results, so results {50, 20} give +50
            // on the first catch and +20 on the next.
            if (NumberOfCatches > 0 && m_Results.Count > 0)
            {
                m_CanCatch = false;
                SoundManager.sharedManager().playEffect(m_MoneyPickEffect);
                PointsTween points = Instantiate(m_Points).GetComponent<PointsTween>();
                points.transform.position = bill.transform.position;
                Instantiate(m_Particles, bill.transform.position, Quaternion.identity);
                // Removed from the dictionary before Destroy, so Update stops pushing it.
                m_ButtonToRigidBodyDict.Remove(bill);
                Destroy(bill.gameObject);
                NumberOfCatches--;
                m_NumberOfCurrentBills--;
                points.m_Points.text = "+" + m_Results[0];
                addScore(m_Results[0]);
                m_Results.RemoveAt(0);
            }

            checkIfNeedInstantiateMoreBills();
            CheckIfBonusEnded();
        }

        // Score Tween
        void addScore(int scoreToAdd)
        {
            // Finishing the running tween first applies its full amount, so a quick second catch
            // adds to the right total. For example, 100 with 50 pending, then +20, ends at 170.
            if (m_ScoreTween != null)
            {
                m_ScoreTween.complete();
                m_ScoreTween = null;
            }
            GoTweenConfig config = new GoTweenConfig();

            IntTweenProperty scoreTween = new IntTweenProperty("ScoreProp", scoreToAdd, true);
            config.addTweenProperty(scoreTween);

            m_ScoreTween = new GoTween(this, 1f, config, (tweenRef) =>
            {
            });

            Go.addTween(m_ScoreTween);
        }

        /// <summary>
        /// Checks if need instantiate more bills.
        /// </summary>
        void checkIfNeedInstantiateMoreBills()
        {
            // Refills up to the cap; with the default of 20, one catch leaves 19 bills and one new
            // bill is spawned.
            if (m_NumberOfCurrentBills < MAX_NUM_OF_BILLS)
            {
                instantiateBills(MAX_NUM_OF_BILLS - m_NumberOfCurrentBills);
            }
        }

        /// <summary>
        /// Checks if Bonus Ended.
        /// </summary>
        void CheckIfBonusEnded()
        {
            // Zero catches left ends the bonus; otherwise taps are allowed again.
            if (NumberOfCatches == 0)
            {
                StartCoroutine(endExperienceCoroutine());
            }
            else
            {
                m_CanCatch = true;
            }
        }

        bool bonusEnded;
        IEnumerator endExperienceCoroutine()
        {
            // Completes the last score tween so m_Score is final before it is reported.
            if (m_ScoreTween != null)
            { 
                m_ScoreTween.complete();
                m_ScoreTween = null;
            }
            m_Animator.SetTrigger("FanStopAnimation");
            bonusEnded = true;
            // Stops the per-frame pushes in Update.
            Force = 0f;
            foreach (tk2dUIItem item in m_ButtonToRigidBodyDict.Keys)
            {
                GoTween sp = item.gameObject.GetComponent<tk2dSprite>().Fade(3f, 0f);
                Go.addTween(sp);
            }
            EndScreen.SetActive(true);
            yield return new WaitForSeconds(5f);
            foreach (SpriteRenderer sp in EndScreen.GetComponentsInChildren<SpriteRenderer>())
            {
                Go.addTween(sp.Fade(3f, 0f));
            }
            yield return new WaitForSeconds(3f);

            m_Animator.ResetTrigger("FanStopAnimation");
            // The looped background sound is stopped, and m_OnBonusEnded receives the score, only
            // after the Screen has finished closing.
            m_Screen.Close(() =>
            {
                SoundManager.sharedManager().StopEffectLooped(BackgroundSoundLooped);
                m_OnBonusEnded(m_Score);

            });
        }
    }
}
