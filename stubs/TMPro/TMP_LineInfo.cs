// Stand-in for TextMeshPro's TMP_LineInfo: the layout of one line of text.
namespace TMPro
{
    public struct TMP_LineInfo
    {
        public int characterCount;
        public float length;
    }
}
