// Stand-in for Radical (UnitySerializer utilities): re-parenting, deactivating children, removing a component.
using System;
using UnityEngine;

public static class Radical
{
    /// <summary>Puts <paramref name="child"/> under <paramref name="parent"/> (null = scene root); callers set the
    /// local position and scale right after.</summary>
    public static void SetParent(GameObject child, GameObject parent)
    {
        if (child == null) return;
        child.transform.parent = parent == null ? null : parent.transform;
    }

    /// <summary>Deactivates every direct child of <paramref name="go"/> (the object itself stays active).</summary>
    public static void DeactivateChildren(GameObject go)
    {
        if (go == null) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(false);
    }

    public static void DeactivateChildren(Component component)
    {
        if (component != null) DeactivateChildren(component.gameObject);
    }

    /// <summary>Removes the first component of <paramref name="type"/> from <paramref name="go"/> at once.</summary>
    public static void RemoveComponent(GameObject go, Type type)
    {
        if (go == null) return;
        Component c = go.GetComponent(type);
        if (c != null) UnityEngine.Object.DestroyImmediate(c);
    }
}
