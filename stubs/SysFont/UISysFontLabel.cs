// Stand-in for the SysFont plugin: UISysFontLabel (an NGUI widget drawn with a system font) and SysFont.Alignment.
using UnityEngine;

public class SysFont
{
    public enum Alignment { Left, Center, Right }
}

/// <summary>A text label; nothing is rendered, the values are kept for the game and tests.</summary>
public class UISysFontLabel : UIWidget
{
    private string mText = "";
    private int mFontSize = 20;
    private int mMaxWidthPixels = 2048;
    private SysFont.Alignment mAlignment = SysFont.Alignment.Left;

    public string Text { get { return mText; } set { mText = value ?? ""; } }
    public int FontSize { get { return mFontSize; } set { mFontSize = value; } }
    public int MaxWidthPixels { get { return mMaxWidthPixels; } set { mMaxWidthPixels = value; } }
    public SysFont.Alignment Alignment { get { return mAlignment; } set { mAlignment = value; } }
}
