/*
 * Forwards a click on a hole to the clicked delegate, passing the hole's own GameObject.
 */
using UnityEngine;

namespace MelriRia.Bonuses  {
    public class HoleController : MonoBehaviour, IClickableButton {
        
        public int holeIndex;
        public System.Action<GameObject> clicked;
        
        public void Clicked() {
            if(clicked != null) {
                clicked(gameObject);
            }
        }
    }
}
