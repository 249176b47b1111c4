// Stand-in for tk2d's tk2dUITextInput: a text field holding its text, focus and length limit.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
    public GameObject unSelectedStateGO;
    public int maxCharacterLength = 30;
    private string text = "";

    public bool IsFocus { get; set; }

    public string Text
    {
        get { return text; }
        set { text = value ?? ""; if (text.Length > maxCharacterLength) text = text.Substring(0, maxCharacterLength); }
    }
}
