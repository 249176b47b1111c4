/*
 * Runs the wheel bonus screen: SetupBonus stores the result data, StartBonus builds the wheel and
 * enables the spin button, and one click plays every precomputed wheel result in order. SetupBonus
 * must run before StartBonus, since StartBonus reads m_BonusData. A non-bonus finish ends through
 * the displayer's EndExperience and the completion action. A BONUS result hands off to a
 * money-catch screen, which closes this screen and reports the same stored score.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class FortuneFrenzyBonusController : AbstractBonus
    {
        [SerializeField]
        FortuneFrenzyWheelDisplayer m_WheelDisplayer;
        private System.Action m_OnComplete;
        private FortuneFrenzyBonusResultData m_BonusData;
        [SerializeField]
        private GameObject m_CatchMoneyBonus;
        System.Action<int> m_OnBonusEnd;
        public tk2dUIItem m_SpinButton;
        Screen m_Screen;
        int m_ScoreAmount;

        void Awake()
        {
            m_Screen = gameObject.GetComponent<Screen>();

            m_SpinButton.OnClick += onSpinClicked;
            // The button starts disabled so it cannot be clicked before StartBonus has built the
            // wheel.
            m_SpinButton.enabled = false;

            SoundManager.sharedManager().stopSpinSound();
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            m_ScoreAmount = scoreAmount;

            System.Action action = () =>
            {
                onBonusEnd(scoreAmount);//fix frenzy bonus closingissue by registering End bonus action only
                m_Screen.Close();
            };
            
            m_OnBonusEnd = onBonusEnd;
            m_WheelDisplayer.SetupWheel(m_BonusData.WheelRewards, m_BonusData.MultiplierValues, action, onBonusDisplay);
            m_SpinButton.enabled = true;
        }

        public override void SetupBonus(IBonusResultData bonusResultData)
        {
            // Data of any other type is ignored, leaving m_BonusData unset.
            if (bonusResultData.Type == eBonusResultDataType.FRENZY_BONUS_RESULT_DATA)
            {
                m_BonusData = (FortuneFrenzyBonusResultData)bonusResultData;
            }
        }

        void onSpinClicked()
        {
            // Disabling first makes the spin one-shot; StartBonus is the only place that enables
            // the button again.
            m_SpinButton.enabled = false;
            StartCoroutine(StartAnimation());
        }

        private void onBonusDisplay(FortuneFrenzyWheelResultData wheelData)
        {

            GameObject catchMoney = Instantiate(m_CatchMoneyBonus);
            // Passing true keeps the prefab's world placement while parenting it under this bonus.
            catchMoney.transform.SetParent(transform, true);
            MoneyCatch3DController moneyBonus = catchMoney.GetComponent<MoneyCatch3DController>();
            Screen screen = catchMoney.GetComponent<Screen>();

            screen.onFinishSlideIn += () => 
            {
                // The wheel is destroyed only once the money-catch screen has finished sliding in
                // over it.
                Destroy(m_WheelDisplayer.gameObject);
            };

            moneyBonus.SetupBonus(wheelData.Picks, wheelData.PickResults, delegate(int score)
            {
                m_Screen.Close(new System.Action(()=> 
                {
                    m_OnBonusEnd.Invoke(m_ScoreAmount);//delayed onBonus end callback after upscaling frenzy bonus in case of bigwins
                }));
            }, catchMoney.GetComponent<Animator>());
        }


        IEnumerator StartAnimation()
        {
            foreach (var wheelData in m_BonusData.WheelResultsList)
            {
                yield return StartCoroutine(m_WheelDisplayer.SpinWheel(wheelData));
            }

            m_WheelDisplayer.EndExperience(m_ScoreAmount);
        }
    }
}
