// Stand-in for TextMeshPro's TMP_TextInfo: the layout of a text, one TMP_LineInfo per line.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int lineCount;
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
    }
}
