/*
 * Keeps a registry of named UIPanelGroup panels and a stack of the ones shown. Each newly shown
 * panel is placed closer in z (local z = -5 × stack depth), and a shared screen plane is placed
 * 0.5 above it in world z. Awake clones the screenPlane prefab once, keeps the clone across scene
 * loads, and finds its TweenAlpha, which FadeIn and FadeOut reuse for full-screen fades.
 * CloseLastPanel pops the stack, shows the panel beneath again and moves the plane to it, and
 * hides the plane once the stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelManager: MonoBehaviour
{
    private const int panelDiff = 5;
    private Dictionary<string, UIPanelGroup> panelGroup;
    private List<string> panelSequence;
    public GameObject screenPlane;
    public GameObject screenPlaneClone;
    public TweenAlpha tweenAlpha;
    
    /// <summary>
    /// Screen size used by OnGui2's full-screen button; its buttons switch it between two presets.
    /// </summary>
    private Vector2 size = new Vector2(1280f, 720f);
    [SerializeField]
    private bool checkResolution = false;
    private bool showPlane = false;

    public GameObject ScreenPlaneClone
    {
        get
        {
            return screenPlaneClone;
        }
        set
        {
            screenPlaneClone = value;
        }
    }

    public void Awake()
    {
        panelGroup = new Dictionary<string, UIPanelGroup>();
        panelSequence = new List<string>();
        // The clone, not the prefab, is moved, tweened and toggled everywhere else.
        this.screenPlaneClone = (GameObject)Instantiate(screenPlane);
        this.screenPlaneClone.name = screenPlane.name;
        tweenAlpha = screenPlaneClone.GetComponentInChildren<TweenAlpha>();
        // Runs after the clone exists, so the plane starts hidden at the origin.
        ResetPanelManager();
        DontDestroyOnLoad(this.screenPlaneClone);
    }

    public void AddPanel(string name, UIPanelGroup panelGroup)
    {
        // Registering an existing name replaces its panel. A name must be registered before
        // ShowPanel or ClosePanel use it, or the dictionary throws KeyNotFoundException.
        if (!this.panelGroup.ContainsKey(name))
        {
            this.panelGroup.Add(name, panelGroup);
        }
        else
        {
            this.panelGroup[name] = panelGroup;
        }
    }

    public void ShowPanel(string name)
    {
        panelGroup[name].Show();
        panelSequence.Add(name);
        Vector3 pos = panelGroup[name].transform.localPosition;
        // Depth follows the stack size after the push: the third panel shown gets local z = -15.
        pos.z = -panelDiff*panelSequence.Count;
        panelGroup[name].transform.localPosition = pos;
        pos = screenPlaneClone.transform.position;
        // The plane is kept 0.5 above the panel's world z, so it stays just beside the panel in
        // depth.
        pos.z = panelGroup[name].transform.position.z + 0.5f;
        screenPlaneClone.transform.position = pos;
        screenPlaneClone.SetActive(true);
    }

    public void ClosePanel(string name)
    {
        // Only hides the panel. It stays on the stack and the plane does not move.
        panelGroup[name].Hide();
    }

    public void CloseLastPanel()
    {
        if (panelSequence.Count > 0)
        {
            // The panel on top of the stack is hidden and popped.
            panelGroup[panelSequence[panelSequence.Count - 1]].Hide();
            panelSequence.RemoveAt(panelSequence.Count - 1);
        }

        if (panelSequence.Count > 0)
        {
            Vector3 pos = panelGroup[panelSequence[panelSequence.Count - 1]].transform.localPosition;
            // The revealed panel gets local z = -5 * remaining count, as ShowPanel gave it.
            pos.z = -panelDiff*panelSequence.Count;
            panelGroup[panelSequence[panelSequence.Count - 1]].transform.localPosition = pos;
            // The panel now on top is shown again, and the plane moves to follow it.
            panelGroup[panelSequence[panelSequence.Count - 1]].Show();

            pos = screenPlaneClone.transform.position;
            pos.z = panelGroup[panelSequence[panelSequence.Count - 1]].transform.position.z + 0.5f;
            screenPlaneClone.transform.position = pos;
            screenPlaneClone.SetActive(true);
        }
        else
        {
            // With no panels left, the dimming plane is hidden.
            screenPlaneClone.SetActive(false);
        }
    }

    public void ResetPanelManager()
    {
        if (this.screenPlaneClone != null)
        {
            if (panelSequence != null)
            {
                // Registered panels are kept; only the shown-stack is cleared.
                panelSequence.Clear();
            }
            this.screenPlaneClone.transform.position = Vector3.zero;
            this.screenPlaneClone.SetActive(false);
        }
    }

    public void FadeOut(GameObject receiver, string function)
    {
        // Runs only while the plane is inactive. If a panel is showing, the fade is skipped and
        // the callback never fires. Nothing here turns the plane off when the fade ends.
        if (tweenAlpha && !screenPlaneClone.activeSelf)
        {
            screenPlaneClone.SetActive(true);
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            tweenAlpha.eventReceiver = receiver;
            tweenAlpha.callWhenFinished = function;
            tweenAlpha.Reset();
            tweenAlpha.enabled = true;
        }
    }

    public void FadeIn(GameObject receiver, string function)
    {
        if (tweenAlpha && !screenPlaneClone.activeSelf)
        {
            screenPlaneClone.SetActive(true);
            // Same as FadeOut, but alpha runs from 0 to 1.
            tweenAlpha.from = 0f;
            tweenAlpha.to = 1f;
            tweenAlpha.eventReceiver = receiver;
            tweenAlpha.callWhenFinished = function;
            tweenAlpha.Reset();
            tweenAlpha.enabled = true;
        }
    }

    public void OnGui2()
    {
        {
            // Immediate-mode GUI, so this method must run inside a GUI event. The full-size button
            // with empty text clears showPlane when clicked.
            if (GUI.Button(new Rect(0, 0, size.x, size.y), string.Empty))
            {
                if (showPlane)
                    showPlane = false;
            }
        }

        if (!showPlane)
        {
            if (GUI.Button(new Rect(0, 0, 200 , 80), "1024x768"))
            {
                size = new Vector2(1024, 768);
            }

            if (GUI.Button(new Rect(0, 0, 200 , 80), "1280x720"))
            {
                size = new Vector2(1280, 720);
            }
        }
    }
}
