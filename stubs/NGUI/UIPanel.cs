// Stand-in for NGUI (Tasharen): UIPanel, UIDraggablePanel, UIDragPanelContents and UITable.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Groups widgets; clipRange is the visible rectangle (x, y = centre offset, z = width, w = height).</summary>
public class UIPanel : MonoBehaviour
{
    private Vector4 mClipRange;
    private float mAlpha = 1f;

    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

    public float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

/// <summary>A clipped panel whose contents scroll: moving the panel moves its clip rectangle the other way.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Moves the panel by <paramref name="relative"/> and shifts its clipRange back by the same amount,
    /// so the contents appear to scroll inside a fixed window.</summary>
    public void MoveRelative(Vector3 relative)
    {
        Transform t = transform;
        t.localPosition = t.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            p.clipRange = cr;
        }
    }
}

/// <summary>The drag area of a draggable panel; it only names the panel it drags.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

/// <summary>Lays its children out in a grid of fixed cells: left to right, then downwards
/// (columns = 0 means one column, i.e. a vertical list).</summary>
public class UITable : MonoBehaviour
{
    public int columns = 0;
    public float cellWidth = 100f;
    public float cellHeight = 100f;
    public Vector2 padding = Vector2.zero;
    /// <summary>Sort by name (stable); otherwise hierarchy order.</summary>
    public bool sorted = false;
    public bool hideInactive = true;

    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            Transform t = transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
            }
            if (sorted)
            {
                // insertion sort: stable for equal names
                for (int i = 1; i < list.Count; i++)
                {
                    Transform c = list[i];
                    int j = i - 1;
                    while (j >= 0 && string.CompareOrdinal(list[j].name, c.name) > 0) { list[j + 1] = list[j]; j--; }
                    list[j + 1] = c;
                }
            }
            return list;
        }
    }

    public void Reposition()
    {
        List<Transform> list = children;
        for (int i = 0; i < list.Count; i++)
        {
            int col = columns > 0 ? i % columns : 0;
            int row = columns > 0 ? i / columns : i;
            Vector3 p = list[i].localPosition;
            list[i].localPosition = new Vector3(col * (cellWidth + padding.x), -row * (cellHeight + padding.y), p.z);
        }
    }
}
