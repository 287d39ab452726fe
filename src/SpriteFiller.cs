using UnityEngine;

public static class SpriteFiller
{
    /// <summary>
    /// A sprite of the lower part of the texture, percent (0 to 1) of its height.
    /// </summary>
    public static Sprite GetSprite(Texture2D texture, float percent)
    {
        float height = texture.height * (percent > 0 ? percent : 0);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, height), new Vector2(0.5f, 0.5f));
    }
}
