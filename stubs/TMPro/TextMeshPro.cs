// Stand-in for TextMeshPro's TextMeshPro: a 3D text holding its text, colour, size and own material; layout is measured at half an em per character. Compiled into the game assembly: it is one of the game's text components (MelriRia.ITextComponent).
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : MonoBehaviour, MelriRia.ITextComponent
    {
        private string _text = "";
        private Color _color = Color.white;
        private Material _fontMaterial;

        public string text { get { return _text; } set { _text = value; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float fontSize { get; set; } = 36f;
        public Material fontMaterial { get { if (_fontMaterial == null) _fontMaterial = new Material(); return _fontMaterial; } set { _fontMaterial = value; } }

        public TMP_TextInfo GetTextInfo(string text)
        {
            string[] lines = (text ?? "").Split('\n');
            var info = new TMP_TextInfo { lineCount = lines.Length, lineInfo = new TMP_LineInfo[lines.Length] };
            for (int i = 0; i < lines.Length; i++)
                info.lineInfo[i] = new TMP_LineInfo { characterCount = lines[i].Length, length = lines[i].Length * fontSize * 0.5f };
            return info;
        }
    }
}
