using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// A room of the maze bonus. OpenChest shows the prize of the room's chest; once the room has
    /// shown it, it calls onTouchChest, which hands the prize on through chestOpened.
    /// </summary>
    public class MazeRoom : MonoBehaviour
    {
        public Action<int> chestOpened;

        private int m_ChestScore;

        public virtual void OpenChest(int score)
        {
            m_ChestScore = score;
        }

        protected void onTouchChest()
        {
            if (chestOpened != null)
            {
                chestOpened(m_ChestScore);
            }
        }
    }
}
