/*
 * Loading screen that shows a random tip, starts loading the next scene, and each frame prints the
 * asynchronous load progress as a whole percentage.
 */
using System;
using UnityEngine;

public class Loading : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite randomIcon = null;

    [SerializeField]
    private UISysFontLabel progressText = null;

    [SerializeField]
    private UISysFontLabel tips = null;

    private GameObject screenPlaneClone = null;

    public void Start()
    {
        if (tips != null)
        {
            progressText.Text = " ";

            Localization local = Localization.instance;
            // Range with int arguments excludes the upper bound, so the keys run txt_tips01 to
            // txt_tips08.
            tips.Text = local.Get("txt_tips" + (UnityEngine.Random.Range(1, 9)).ToString("00"));

            Manager.SceneManager.LoadNextScene();
        }
    }

    public void Update()
    {
        if (Manager.SceneManager.IsAsync)
        {
            progressText.Text = Mathf.RoundToInt((Manager.SceneManager.LoadProgress * 100)) + "%";
        }
    }
}
