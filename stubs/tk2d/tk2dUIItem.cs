// Stand-in for tk2d's tk2dUIItem: a pressable UI item; SimulateClick raises down, up and click as a real press would.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;

    public tk2dUITouch Touch { get; private set; }

    // A press lands only on an active, enabled item, as a real touch would.
    public void SimulateClick()
    {
        if (!isActiveAndEnabled) return;
        Touch = new tk2dUITouch(Vector2.zero);
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
        OnUp?.Invoke();
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        OnRelease?.Invoke();
    }
}
