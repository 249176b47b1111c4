// Stand-in for tk2d's tk2dUIManager: the scene's UI input manager, created on first use; no touches are ever held.
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    private static tk2dUIManager instance;

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
            if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return instance;
        }
    }

    void Awake() { if (instance == null) instance = this; }

    // Cancels the presses held by the item's children; simulated clicks hold none.
    public void OverrideClearAllChildrenPresses(tk2dUIItem item) { }
}
