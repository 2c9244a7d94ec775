using UnityEngine;

/// <summary>
/// Texture2D extension that turns a whole texture into a sprite.
/// </summary>
public static class TextureExtension
{
    /// <summary>
    /// A sprite covering the whole texture, pivot in the centre; null for a null texture.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }

        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
