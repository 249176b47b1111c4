/*
 * Shows a level-up panel. Construct fills the level text, the bonus text and, where the new level
 * unlocks a bet, the maximum-bet text. It stores its values on fields of the base screen type.
 * Start wires both buttons to close the screen, and the stored callback runs once the close
 * finishes.
 */
using UnityEngine;

namespace MelriRia
{
    public class BonanzaLevelUpScreen : AbstarctLevelUpScreen {

        public tk2dUIItem okButton;
        public tk2dUIItem closeButton;
        
     
        public AudioClip m_soundEffect;
        
        public GameObject levelTextGameObject;
        public GameObject bonusTextGameObject;
        public GameObject betUnlockedTextGameObject;
        
        private ITextComponent levelText;
        private ITextComponent bonusText;
        private ITextComponent betUnlockedText;
        
        //properties
        public int displayedLevelProp{
            get {
                return displayedLevel;
            }
            // Stores the value only; no text displays it.
            set {
                displayedLevel = value;
            }
        }
        
        public long displayedBonusAmountProp{
            get{
                return displayedBonusAmount;
            }
            // Writes the formatted value to bonusText, so Construct must have found that text
            // first.
            set { 
                bonusText.text = Tools.getNumericFormatString(value);
                displayedBonusAmount = value;
            }
        }
        
        private int displayedLevel;
        private long displayedBonusAmount;
        
        
        // Use this for initialization
        void Start () {
            screen = GetComponent<Screen>();
            okButton.OnClick += onClose;
            closeButton.OnClick += onClose;
            
            SoundManager.sharedManager().playEffect(m_soundEffect);
        }

        private void onClose() {
            screen.Close(delegate {
                onCloseCallback();
            });
        }

        public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback) {

            if(levelTextGameObject != null) {
                levelText = (ITextComponent)levelTextGameObject.GetComponentInChildren(typeof(ITextComponent));
            }
            if(bonusTextGameObject != null) {
                bonusText = (ITextComponent)bonusTextGameObject.GetComponentInChildren(typeof(ITextComponent));
            }
            
            if(betUnlockedTextGameObject != null) {
                // GetComponentInChildren only finds components on active objects, so the object is
                // switched on for the lookup and off again until the unlock check below decides.
                betUnlockedTextGameObject.SetActive(true);
                betUnlockedText = (ITextComponent)betUnlockedTextGameObject.GetComponentInChildren(typeof(ITextComponent));
                betUnlockedTextGameObject.SetActive(false);
            }
            
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            // Counter start values are a bonus of 0 and the level one below the new one; the texts
            // below show the final values directly.
            displayedBonusAmount = 0;
            displayedLevel = newLevel-1;
            
            //setting up texts:
            if(levelText != null) {
                levelText.text = newLevel.ToString();
            }
            
            if(bonusText != null) {
                bonusText.text = Tools.getNumericFormatString(bonusAmount);
            }
            
            //setting up bettUnlockText
            if(LevelComponent.hasBetUnlock(newLevel)) {
                if(betUnlockedTextGameObject != null) {
                    betUnlockedTextGameObject.SetActive(true);
                    betUnlockedText.text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));
                }
            }
            else {
                if(betUnlockedTextGameObject != null) {
                    betUnlockedTextGameObject.SetActive(false);
                }
            }
        }
    }
}
