using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class Popup : MonoBehaviour {

    	public tk2dUIItem closeButton = null;

        private Screen screen = null;
    
    	// Use this for initialization
    	void Start() {
    		screen = GetComponent<Screen>();
    		closeButton.OnClick += onClose;
    	}
    
    	/// <summary>
    	/// Closes through the Screen component so its close behaviour applies.
    	/// </summary>
    	void onClose() {
    		screen.Close();
    	}

    	// Update is called once per frame
    	void Update() {

    	}
    }
}
