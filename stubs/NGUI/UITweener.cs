// Stand-in for NGUI (Tasharen): UITweener and the tweens TweenAlpha, TweenColor, TweenPosition, TweenScale.
using UnityEngine;

/// <summary>
/// Base of NGUI tweens. Play = Reset() then enabled = true. While enabled, each Update moves the factor by
/// the frame's time / duration (after <see cref="delay"/>; real time unless ignoreTimeScale is cleared, so tweens
/// play while the game is paused) and applies the eased factor through OnUpdate.
/// Style.Once ends at the far end: applies it, disables itself, then sends callWhenFinished(this) to eventReceiver.
/// Loop and PingPong never finish. A subclass may play backwards: set direction = -1 and tweenFactor = 1.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public bool ignoreTimeScale = true;

    /// <summary>Raw (un-eased) progress 0..1.</summary>
    protected float mFactor = 0f;
    /// <summary>+1 plays from -> to, -1 plays to -> from.</summary>
    protected float direction = 1f;
    private bool mStarted;
    private float mDelayLeft;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); Sample(mFactor, false); }
    }

    /// <summary>Restarts from `from`: factor 0, forward, delay counted again; applies `from` at once.</summary>
    public virtual void Reset()
    {
        mStarted = false;
        direction = 1f;
        mFactor = 0f;
        Sample(mFactor, false);
    }

    /// <summary>Plays forward (towards `to`) or backward (towards `from`) from the current factor.</summary>
    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    protected virtual void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mDelayLeft = delay; }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }

        mFactor += (duration > 0f ? dt / duration : 1f) * direction;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); direction = -direction; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); direction = -direction; }
        }

        if (style == Style.Once && (direction > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Applies the eased value of a raw factor 0..1.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Ease(method, Mathf.Clamp01(factor)), isFinished);
    }

    /// <summary>Applies an eased factor (0 = from, 1 = to; bounce methods may pass values a little outside).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public static float Ease(Method m, float f)
    {
        switch (m)
        {
            case Method.EaseIn: return f * f;
            case Method.EaseOut: return 1f - (1f - f) * (1f - f);
            case Method.EaseInOut: return f * f * (3f - 2f * f);
            case Method.BounceIn: return 1f - Bounce(1f - f);
            case Method.BounceOut: return Bounce(f);
            default: return f;
        }
    }

    private static float Bounce(float f)
    {
        const float k = 7.5625f, d = 2.75f;
        if (f < 1f / d) return k * f * f;
        if (f < 2f / d) { f -= 1.5f / d; return k * f * f + 0.75f; }
        if (f < 2.5f / d) { f -= 2.25f / d; return k * f * f + 0.9375f; }
        f -= 2.625f / d;
        return k * f * f + 0.984375f;
    }
}

/// <summary>Tweens the alpha of the UIWidget on this object, else of its UIPanel.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    private float mAlpha = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { alpha = from + (to - from) * factor; }
}

/// <summary>Tweens the colour of the UIWidget on this object.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    private Color mColor = Color.white;

    public Color color
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
        set { mColor = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
                          from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}

/// <summary>Tweens transform.localPosition.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { position = from + (to - from) * factor; }
}

/// <summary>Tweens transform.localScale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { scale = from + (to - from) * factor; }
}
