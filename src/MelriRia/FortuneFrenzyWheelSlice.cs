/*
 * Slice label holder; setting score writes the number into the TextMeshPro label, while the
 * displayer writes m_Text directly.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class FortuneFrenzyWheelSlice : MonoBehaviour
    {
        public TextMeshPro m_Text;
        int m_Score = 0;


        public int score
        {
            get { return m_Score; }
            set
            {
                m_Score = value;
                m_Text.text = m_Score.ToString();
            }
        }

        void Awake()
        {
        }
    }
}
