// Stand-in for tk2d's tk2dSpriteDefinition: one sprite of a collection; a blank placeholder is a unit quad named after the sprite.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    // Corners 0 bottom-left, 1 bottom-right, 2 top-left, 3 top-right.
    public Vector3[] positions = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
    public Vector2[] uvs = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };

    public tk2dSpriteDefinition(string name) { this.name = name; }
}
