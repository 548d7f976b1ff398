/*
 * Serializable inspector records that pair a texture, a 2D sprite or an atlas sprite name with a
 * tint color defaulting to white. The texture and sprite records also carry the WidgetState they
 * apply to.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureColorState
{
    public Texture2D texture;
    public WidgetState state;
    public Color color = Color.white;
}

[Serializable]
public class Sprite2DColorState
{
    public Sprite sprite;
    public WidgetState state;
    public Color color = Color.white;
}

[Serializable]
public class SpriteNameColorState
{
    public string spriteName;
    public Color color = Color.white;

    public SpriteNameColorState(string spriteName, Color color)
    {
        this.spriteName = spriteName;
        this.color = color;
    }
}
