// Stand-in for tk2d's tk2dSpriteCollectionData: a sprite atlas; art is not shipped, so any sprite asked for exists as a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    private static tk2dSpriteCollectionData placeholder;
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    // The collection of sprites that were never given one.
    public static tk2dSpriteCollectionData Placeholder
    {
        get
        {
            if (placeholder == null)
            {
                var go = new GameObject("tk2dSpriteCollectionData");
                DontDestroyOnLoad(go);
                placeholder = go.AddComponent<tk2dSpriteCollectionData>();
            }
            return placeholder;
        }
    }

    public bool spriteExists(string name) { return name != null; }

    public int GetSpriteIdByName(string name)
    {
        int id = spriteDefinitions.FindIndex(d => d.name == name);
        if (id >= 0) return id;
        spriteDefinitions.Add(new tk2dSpriteDefinition(name));
        return spriteDefinitions.Count - 1;
    }

    public tk2dSpriteDefinition GetSpriteDefinition(string name) { return spriteDefinitions[GetSpriteIdByName(name)]; }

    public tk2dSpriteDefinition GetSpriteDefinition(int id)
    {
        if (id < 0) return null;
        while (spriteDefinitions.Count <= id) spriteDefinitions.Add(new tk2dSpriteDefinition("sprite_" + spriteDefinitions.Count));
        return spriteDefinitions[id];
    }
}
