/*
 * Holds the key, icon sprite and label of one map point, filled in the inspector or by MapPanel,
 * which reads PointKey on click and swaps Icon sprites to mark the current level.
 */
using UnityEngine;

/**
 * MapPoint is a generic View class for a clickable map point.
 * 
 */
public class MapPoint : MonoBehaviour
{
    [SerializeField]
    private string pointKey;

    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UISysFontLabel label;

    public string PointKey
    {
        get
        {
            return pointKey;
        }
        set
        {
            pointKey = value;
        }
    }

    public UISprite Icon
    {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
        }
    }

    public UISysFontLabel Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
}
