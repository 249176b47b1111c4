using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// A text label on a GameObject, whichever text renderer draws it.
    /// </summary>
    public interface ITextComponent
    {
        string text { get; set; }
        GameObject gameObject { get; }
        Transform transform { get; }
    }
}
