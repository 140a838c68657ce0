using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads sprites from Resources once and keeps them.
/// </summary>
public class SpriteManager
{
    private static SpriteManager instance;

    private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static SpriteManager Instatce
    {
        get
        {
            if (instance == null)
                instance = new SpriteManager();
            return instance;
        }
    }

    /// <summary>
    /// The sprite at path, or null when there is none.
    /// </summary>
    public Sprite GetSprite(string path)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(path, out sprite) || sprite == null)
        {
            sprite = Resources.Load<Sprite>(path);
            sprites[path] = sprite;
        }
        return sprite;
    }
}
