// Stand-in for tk2d's tk2dUIScrollableArea: holds content and visible lengths; Value (0..1) moves the content container and raises OnScroll.
using System;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public GameObject contentContainer;
    public Axes scrollAxes = Axes.YAxis;
    public event Action<tk2dUIScrollableArea> OnScroll;
    private float contentLength, visibleAreaLength = 1f, value;

    public float ContentLength { get { return contentLength; } set { contentLength = value; Place(); } }
    public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; Place(); } }

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.value) return;
            this.value = v;
            Place();
            OnScroll?.Invoke(this);
        }
    }

    // The content slides by Value times the part of it that doesn't fit.
    void Place()
    {
        if (contentContainer == null) return;
        float offset = value * Mathf.Max(0f, contentLength - visibleAreaLength);
        Vector3 p = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.XAxis) p.x = -offset; else p.y = offset;
        contentContainer.transform.localPosition = p;
    }
}
