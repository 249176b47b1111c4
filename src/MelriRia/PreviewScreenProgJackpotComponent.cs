/*
 * Holds three serialized graphic names, one for each button, and returns each through its own
 * getter so other code can read the values set on the component at run time.
 */
using UnityEngine;

namespace MelriRia {
    public class PreviewScreenProgJackpotComponent : MonoBehaviour {
    	// These fields should have default values
    	[SerializeField]
    	private string firstButtonOff;
    	[SerializeField]
    	private string secondButtonOff;
    	[SerializeField]
    	private string thirdButtonOff;
    
    
    	// Return each field for dynamic changes
    	public string getButtonGraphicsForFirstButton() {
    		return firstButtonOff;
    	}
    
    	public string getButtonGraphicsForSecondButton() {
    		return secondButtonOff;
    	}
    
    	public string getButtonGraphicsForThirdButton() {
    		return thirdButtonOff;
    	}
    }
}
