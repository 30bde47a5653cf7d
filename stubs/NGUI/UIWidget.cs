// Stand-in for NGUI (Tasharen): UIWidget and the widgets UISprite, UISlicedSprite, UIFilledSprite, UILabel, UITexture.
using UnityEngine;

/// <summary>Base of every drawn NGUI element. Nothing is drawn here; the values are kept for the game and tests.</summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    private Color mColor = Color.white;
    private Pivot mPivot = Pivot.Center;
    private int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }

    /// <summary>The alpha part of <see cref="color"/>.</summary>
    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    public Transform cachedTransform { get { return transform; } }

    /// <summary>NGUI resizes the widget to its source pixels; there are no pixels here.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
    private string mSpriteName = "";

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
    private float mFillAmount = 1f;

    /// <summary>Visible part of the sprite, clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

public class UILabel : UIWidget
{
    private string mText = "";
    private int mLineWidth;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    /// <summary>Wrap width in pixels (0 = no wrapping).</summary>
    public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
}

public class UITexture : UIWidget
{
    private Material mMaterial;

    public Material material { get { return mMaterial; } set { mMaterial = value; } }
}
