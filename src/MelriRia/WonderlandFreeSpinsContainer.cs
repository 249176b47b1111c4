/*
 * Shows the remaining free-spin count. It is hidden from Awake on and whenever the count is zero
 * or less, and shown with the number otherwise. It always asks for the spin button to be hidden.
 */
using UnityEngine;
using SmartLocalization;
using TMPro;

namespace MelriRia
{
    public class WonderlandFreeSpinsContainer : MonoBehaviour, IFreeSpinsContainer
    {
        [SerializeField] private GameObject m_TextObject;
        private ITextComponent m_Text;

        private void Awake()
        {
            this.gameObject.SetActive(false);
            m_Text = m_TextObject.GetComponent<ITextComponent>();
        }

        public bool shouldHideSpinButton
        {
            get { return true; }
        }

        public void setFreeSpins(int freeSpins, bool isGift = false)
        {
            if (0 < freeSpins)
            {
                this.gameObject.SetActive(true);
                m_Text.text = freeSpins.ToString();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        public void setPosition(Vector3 position)
        {
            this.gameObject.transform.position = position;
        }

        public void playAddedFreeSpinsAnimation(int freeSpins, string machineTag, bool isGift = false)
        {
            if (freeSpins > 0)
            {
                // The retrigger animation is anchored to the text's GameObject and runs only for a
                // positive count.
                RetriggerAnimationScreen.Consturct(freeSpins, m_Text.gameObject, machineTag);
            }
        }
    }
}
