// Stand-in for tk2d's tk2dUIToggleButton: a click on its tk2dUIItem flips IsOn and raises OnToggle.
using System;

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public event Action<tk2dUIToggleButton> OnToggle;
    private bool isOn;

    public bool IsOn
    {
        get { return isOn; }
        set { if (isOn == value) return; isOn = value; OnToggle?.Invoke(this); }
    }

    void OnEnable() { if (Item != null) Item.OnClick += ButtonClick; }
    void OnDisable() { if (uiItem != null) uiItem.OnClick -= ButtonClick; }
    void ButtonClick() { IsOn = !IsOn; }
}
