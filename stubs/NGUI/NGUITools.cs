// Stand-in for NGUI (Tasharen): NGUITools helpers, ActiveAnimation and the AnimationOrTween.Direction enum.
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public static class NGUITools
{
    /// <summary>Instantiates <paramref name="prefab"/> under <paramref name="parent"/> with local position zero,
    /// scale one and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The first T on <paramref name="go"/> or any of its parents, or null.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

/// <summary>Plays a legacy Animation and returns the ActiveAnimation that tracks it.</summary>
public class ActiveAnimation : MonoBehaviour
{
    private Animation mAnim;
    private AnimationOrTween.Direction mDirection;

    public AnimationOrTween.Direction direction { get { return mDirection; } }

    public static ActiveAnimation Play(Animation anim, AnimationOrTween.Direction playDirection)
    {
        if (anim == null) return null;
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.mAnim = anim;
        aa.mDirection = playDirection;
        aa.enabled = true;
        anim.Play();
        return aa;
    }
}
