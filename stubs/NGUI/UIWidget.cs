// Stand-in for the NGUI kit's widgets: UIWidget, UIBasicSprite, UITexture, UISprite and UIAtlas.
// Widgets are sized in pixels with their pivot at the centre; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public int depth;
    public float alpha = 1f;
    /// <summary>
    /// The part of the widget that is drawn, in fractions: left, bottom, right, top.
    /// </summary>
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    /// <summary>
    /// Bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public Vector3[] localCorners
    {
        get
        {
            float x = width * 0.5f;
            float y = height * 0.5f;
            return new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
        }
    }

    /// <summary>
    /// The drawn rectangle: left, bottom, right, top.
    /// </summary>
    public Vector4 drawingDimensions
    {
        get
        {
            float x0 = -width * 0.5f;
            float y0 = -height * 0.5f;
            return new Vector4(x0 + drawRegion.x * width, y0 + drawRegion.y * height, x0 + drawRegion.z * width, y0 + drawRegion.w * height);
        }
    }

    /// <summary>
    /// Takes the native size of what the widget shows.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.size = new Vector3(width, height, 0f);
        }
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    public Flip flip = Flip.Nothing;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public override void MakePixelPerfect()
    {
        UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sprite != null)
        {
            width = sprite.width;
            height = sprite.height;
        }
    }
}

public class UISpriteData
{
    public string name;
    public int x;
    public int y;
    public int width;
    public int height;
}

/// <summary>
/// Loaded through Resources from its JSON file.
/// </summary>
public class UIAtlas : Object
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(sprite => sprite.name == name);
    }
}
