// Stand-in for NGUI (Tasharen): UISlider, UIButton and UIImageButton.
using UnityEngine;

/// <summary>A 0..1 slider. With numberOfSteps &gt; 1 the value snaps to round(v*(n-1))/(n-1).
/// Every change of the (snapped) value is sent as functionName(float) to eventReceiver (own object if none).</summary>
public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public int numberOfSteps = 0;

    private float mRawValue = 1f;

    public float sliderValue
    {
        get { return Snap(mRawValue); }
        set
        {
            float before = sliderValue;
            mRawValue = value < 0f ? 0f : (value > 1f ? 1f : value);
            float after = sliderValue;
            if (after != before && !string.IsNullOrEmpty(functionName))
            {
                GameObject target = eventReceiver != null ? eventReceiver : gameObject;
                target.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private float Snap(float v)
    {
        if (numberOfSteps <= 1) return v;
        float n = numberOfSteps - 1;
        return (float)System.Math.Round(v * n) / n;
    }
}

/// <summary>Button colouring: enabled buttons show their normal colour, disabled ones a grey tint.</summary>
public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private bool mHasDefault;
    private Color mDefaultColor;

    public Color defaultColor
    {
        get { UIWidget w = Target(); if (!mHasDefault && w != null) { mDefaultColor = w.color; mHasDefault = true; } return mHasDefault ? mDefaultColor : Color.white; }
        set { mDefaultColor = value; mHasDefault = true; }
    }

    private UIWidget Target()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UIWidget w = go.GetComponent<UIWidget>();
        return w != null ? w : go.GetComponentInChildren<UIWidget>();
    }

    /// <summary>Sets the target widget's colour to the default (enabled) or disabled colour; there is no
    /// colour animation here, so <paramref name="immediate"/> makes no difference.</summary>
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        Color c = defaultColor;
        UIWidget w = Target();
        if (w != null) w.color = shouldBeEnabled ? c : disabledColor;
    }
}

/// <summary>Swaps the target sprite on NGUI's OnHover(bool) / OnPress(bool) messages while enabled.</summary>
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    private bool mHover;

    protected void OnHover(bool isOver)
    {
        if (!enabled) return;
        mHover = isOver;
        Apply(isOver ? hoverSprite : normalSprite);
    }

    protected void OnPress(bool pressed)
    {
        if (!enabled) return;
        Apply(pressed ? pressedSprite : (mHover ? hoverSprite : normalSprite));
    }

    private void Apply(string sprite)
    {
        if (target == null) target = GetComponentInChildren<UISprite>();
        if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
    }
}
