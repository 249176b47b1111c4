using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// A button pressed through the skeleton smash bonus's raycast; a press raises clicked.
    /// </summary>
    public class ClickButton : MonoBehaviour, IClickableButton
    {
        public System.Action clicked;

        public void Clicked()
        {
            if (clicked != null)
            {
                clicked();
            }
        }
    }
}
