// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): the drawn elements. Nothing is
// rendered; each widget and panel holds its state (text, sprite, colour, size, depth, clipping)
// so runs and tests can read the screen.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    float mAlpha = 1f;

    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }

    public virtual float alpha { get { return mAlpha; } set { mAlpha = NGUITools.Clamp01(value); } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public int width = 100;
    public int height = 100;

    /// <summary>The draw call holding this widget: none, as nothing is drawn.</summary>
    public UIDrawCall drawCall { get { return null; } }

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = NGUITools.Clamp01(value); color = c; }
    }

    /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            int p = (int)pivot;
            float x0 = -(p % 3) * 0.5f * width;
            float y0 = -(2 - p / 3) * 0.5f * height;
            return UIPanel.Corners(cachedTransform, x0, y0, x0 + width, y0 + height);
        }
    }

    /// <summary>NGUI marks the widget for a redraw here; nothing is drawn in the stand-in.</summary>
    public void Invalidate(bool includeChildren) { }
}

public class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = NGUITools.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int maxLineCount;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
}

public class UIAtlas : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue;
}

public class UIPanel : UIRect
{
    public int depth;
    /// <summary>Clip region: centre x, y and size z (width), w (height), in panel space.</summary>
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    /// <summary>Moved opposite to the panel's own movement by scroll views, so content appears to scroll.</summary>
    public Vector2 clipOffset;

    public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }

    public float width { get { return baseClipRegion.z; } }

    /// <summary>Corners of the clip region (shifted by clipOffset) in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float x0 = clipOffset.x + baseClipRegion.x - 0.5f * baseClipRegion.z;
            float y0 = clipOffset.y + baseClipRegion.y - 0.5f * baseClipRegion.w;
            return Corners(cachedTransform, x0, y0, x0 + baseClipRegion.z, y0 + baseClipRegion.w);
        }
    }

    /// <summary>NGUI rebuilds its meshes here; nothing is drawn in the stand-in.</summary>
    public void RebuildAllDrawCalls() { }

    /// <summary>NGUI refreshes its draw calls here; nothing is drawn in the stand-in.</summary>
    public void Refresh() { }

    internal static Vector3[] Corners(Transform t, float x0, float y0, float x1, float y1)
    {
        return new Vector3[]
        {
            t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
            t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
        };
    }
}

public class UIAnchor : MonoBehaviour { }

public class UIStretch : MonoBehaviour { }
