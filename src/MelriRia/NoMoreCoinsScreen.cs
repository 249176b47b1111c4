/*
 * Offers a buy option when the player has no coins left. A tap on the buy button closes the screen
 * and raises onBuyPressed for its subscribers.
 */
using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class NoMoreCoinsScreen : MonoBehaviour {

    	public delegate void buyPressed();
    	public event buyPressed onBuyPressed;

    	public tk2dUIItem buyButton = null;

        private Screen screen = null;

        private void OnDestroy() {
        	onBuyPressed = null;
        	buyButton = null;
        	screen = null;
        }

    	// Use this for initialization
    	void Start() {
    		screen = GetComponent<Screen>();
    		buyButton.OnClick += onBuy;
    	}

    	void onBuy() {
    		// The close is started before the event is raised, so subscribers run while the screen
    		// is already closing.
    		screen.Close();
    		onBuyPressed();
    	}
    
    	// Update is called once per frame
    	void Update() {

    	}
    }
}
