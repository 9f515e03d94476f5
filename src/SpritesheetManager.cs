/*
 * Stores sprite rectangles and pivots as plain serializable data and turns them into Unity sprites
 * on demand. SpriteSheetDatas keeps an ordered list of entries added through AddSpriteData.
 * GetSpriteAt builds a new Sprite from one entry and a texture the caller supplies, and
 * SpriteSheet pairs such a list with its texture.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class SpriteData
{
    public string spriteName;
    /// <summary>
    /// u and v are the rectangle's position in texture pixels, passed straight to Rect; width and
    /// height give its size.
    /// </summary>
    public float u;
    public float v;
    public float width;
    public float height;
    /// <summary>
    /// Passed unchanged as the pivot for Sprite.Create, which reads it relative to the rectangle,
    /// so 0.5, 0.5 is its centre.
    /// </summary>
    public float pivotX;
    public float pivotY;

    public SpriteData(string spriteName, float u, float v, float width, float height, float pivotX, float pivotY)
    {
        this.spriteName = spriteName;
        this.u = u;
        this.v = v;
        this.width = width;
        this.height = height;
        this.pivotX = pivotX;
        this.pivotY = pivotY;
    }
}

[System.Serializable]
public class SpriteSheetDatas
{
    public List<SpriteData> sprites = new List<SpriteData>();

    public void AddSpriteData(string spriteName, float u, float v, float width, float height, float pivotX, float pivotY)
    {
        SpriteData sprite = new SpriteData(spriteName, u, v, width, height, pivotX, pivotY);
        sprites.Add(sprite);
    }

    public UnityEngine.Sprite GetSpriteAt(int index, UnityEngine.Texture2D texture)
    {
        // Each call creates a new Sprite object; an out-of-range index returns null instead of
        // throwing.
        if (index >= 0 && index < sprites.Count)
        {
            SpriteData spriteData = sprites[index];
            UnityEngine.Sprite createdSprite = UnityEngine.Sprite.Create(
                texture,
                new UnityEngine.Rect(spriteData.u, spriteData.v, spriteData.width, spriteData.height),
                new UnityEngine.Vector2(spriteData.pivotX, spriteData.pivotY)
            );
            createdSprite.name =spriteData.spriteName ;
            return createdSprite;
        }

        return null;
    }

    public string GetSpriteNameAt(int index)
    {
        if (index >= 0 && index < sprites.Count)
        {
            return sprites[index].spriteName;
        }

        // An out-of-range index yields an empty string here, whereas GetSpriteAt yields null.
        return string.Empty;
    }
}

[System.Serializable]
public class SpriteSheet
{
    public SpriteSheetDatas spriteSheetData;
    public UnityEngine.Texture2D texture;

    public SpriteSheet(UnityEngine.Texture2D texture, SpriteSheetDatas spriteSheetData)
    {
        this.texture = texture;
        this.spriteSheetData = spriteSheetData;
    }
}
