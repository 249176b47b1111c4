// Stand-in for tk2d's tk2dBaseSprite: a sprite from a collection; holds its collection, sprite, colour and scale and measures its bounds.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    private tk2dSpriteCollectionData collection;
    private Color _color = Color.white;
    private Vector3 _scale = Vector3.one;

    public tk2dSpriteCollectionData Collection
    {
        get { if (collection == null) collection = tk2dSpriteCollectionData.Placeholder; return collection; }
        set { collection = value; }
    }

    public int spriteId { get; set; }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public tk2dSpriteDefinition CurrentSprite { get { return Collection.GetSpriteDefinition(spriteId); } }

    public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }
    public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
    public bool SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); return true; }
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { Collection = newCollection; return SetSprite(spriteName); }

    // Local bounds of the current sprite's quad, scaled.
    public Bounds GetBounds()
    {
        Vector3[] p = CurrentSprite.positions;
        Vector3 min = Vector3.Scale(p[0], _scale), max = Vector3.Scale(p[3], _scale);
        return new Bounds((min + max) * 0.5f, new Vector3(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y), Mathf.Abs(max.z - min.z)));
    }

    // Placeholder sprites are not trimmed, so these are the same as GetBounds.
    public Bounds GetUntrimmedBounds() { return GetBounds(); }
}
