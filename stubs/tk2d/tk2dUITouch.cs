// Stand-in for tk2d's tk2dUITouch: the touch that pressed a tk2dUIItem.
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;
    public tk2dUITouch(Vector2 position) { this.position = position; }
}
