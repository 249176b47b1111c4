// Stand-in for tk2d's tk2dTextMesh: a text mesh holding its text and colours; Commit would rebuild the mesh. Compiled into the game assembly: it is one of the game's text components (MelriRia.ITextComponent).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour, MelriRia.ITextComponent
{
    private string _text = "";
    private Color _color = Color.white, _color2 = Color.white;

    public string text { get { return _text; } set { _text = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Color color2 { get { return _color2; } set { _color2 = value; } }

    public void Commit() { }
}
