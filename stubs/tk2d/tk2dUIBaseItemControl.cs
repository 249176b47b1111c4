// Stand-in for tk2d's tk2dUIBaseItemControl: base of the UI controls that listen to a tk2dUIItem.
using UnityEngine;

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;

    protected tk2dUIItem Item { get { if (uiItem == null) uiItem = GetComponent<tk2dUIItem>(); return uiItem; } }
}
