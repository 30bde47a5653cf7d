/*
 * Shows the end-of-battle result. SetupPopUp reads the Definition's attributes to set the title
 * and its colour, the coin and gem totals, the picked item icons on a win, and the background plus
 * a random hint on a loss; it then gathers the child UIPanels into panelGroup and disables them.
 * Show fades a tween from 0 to 1, and FadeInFinished enables the panels and backgrounds, starts
 * the hero's Hurray on victory and fades back from 1 to 0 into OnShowAnimationEnd. The popup
 * becomes ready only in FinishSlide, so the OK button, wired in OnEnable to ConfirmPressed, acts
 * only after that.
 */
using UnityEngine;


/// <summary>
/// Result popup
/// </summary>
public class ResultPopup : PopupController
{

    #region The key of the params in the definition

    /// <summary>
    /// The stored value is unboxed as an int and compared with PlayerWinLose, so it must be stored
    /// as a number, not as text.
    /// </summary>
    public const string KEY_BATTLE_RESULT = "BattleResult";			//	WIN or Lose or Draw

    /// <summary>
    /// The key of result title label string.
    /// </summary>
    public const string KEY_RESULT_TITLE = "ResultTitle";

    /// <summary>
    /// The key of selected hero label string.
    /// </summary>
    public const string KEY_SELECTED_HERO = "SelectedHero";			//WIN的時候用到，跟英雄的ID有關係，id0012就是英雄12(index -1，英雄1就是id 0001)

    /// <summary>
    /// The key of awarded coin number.
    /// </summary>
    public const string KEY_AWARD_COIN_NUM = "AwardCoinNum";		//獎勵錢幣數量

    /// <summary>
    /// The key of picked coin number.
    /// </summary>
    public const string KEY_PICKED_COIN_NUM = "PickedCoinNum";		//撿到錢幣數量

    /// <summary>
    /// The key of picked item icon string.
    /// </summary>
    public const string KEY_PICKED_ITEM_ICONS = "PickedItemIcons";	//拾獲物品的Icon

    /// <summary>
    /// The key of awarded gem number.
    /// </summary>
    public const string KEY_AWARD_GEM_NUM = "AwardGemNum";			//獎勵寶石數量

    /// <summary>
    /// The key of picked gem number.
    /// </summary>
    public const string KEY_PICKED_GEM_NUM = "PickedGemNum";		//撿到寶石數量

    /// <summary>
    /// 貼土用
    /// </summary>
    public const string KEY_HINTS = "Hints";
    #endregion

    [SerializeField]
    private UISprite screenPlane;

    // Result Title
    [SerializeField]
    private UISysFontLabel resultTitleLabel;
    [SerializeField]
    private UILabel resultTitleLabelOutline;
    /// <summary>
    /// Colours given to the title for the Victory, Fail and Draw results in SetupPopUp.
    /// </summary>
    [SerializeField]
    private Color victoryColor;
    [SerializeField]
    private Color failColor;
    [SerializeField]
    private Color drawColor;

    // OK Button
    [SerializeField]
    private UILabel okButtonLabel;
    [SerializeField]
    private GameObject okButton;

    // Dummy
    [SerializeField]
    private Transform[] dummyHero;

    // Items
    [SerializeField]
    private UIPanel itemPanel;
    [SerializeField]
    private UITable itemTable;

    [SerializeField]
    private ResultItem iconPrefab;

    // Animation
    [SerializeField]
    private TweenAlpha animationObject;

    /// <summary>
    /// bgGroup[0] takes its sprite from bgData[0] on a win or draw and from bgData[1] on a loss;
    /// all entries are hidden in Start and shown in FadeInFinished.
    /// </summary>
    [SerializeField]
    private tk2dSprite[] bgGroup;
    [SerializeField]
    private tk2dSpriteCollectionData[] bgData;

    /// <summary>
    /// When the gem total is 0 the gem row is hidden and the coin row moves 50 units down in y.
    /// </summary>
    [SerializeField]
    private Transform gemsInfo;
    [SerializeField]
    private Transform coinsInfo;

    [SerializeField]
    private UISysFontLabel totalCoinsLabel;

    [SerializeField]
    private UISysFontLabel totalGemsLabel;

    [SerializeField]
    private UISysFontLabel hints;
    [SerializeField]
    private UISprite hintsChar;

    /// <summary>
    /// Stage levels that unlock each lose hint; the count of entries at or below the current stage
    /// level is the number of hints unlocked.
    /// </summary>
    public readonly int[] HINTS_UNLOCK_STAGE = { 1, 3, 9, 13, 15 };

    /// <summary>
    /// Filled once in SetupPopUp and reused to switch all the panels off and on together.
    /// </summary>
    private UIPanel[] panelGroup;


    // Working
    private Definition def;
    private Configuration config;
    /// <summary>
    /// Zero-based hero index taken from the SelectedHero id and used to pick from dummyHero on
    /// victory; it stays 0 when no id is given.
    /// </summary>
    private int heroIndex;

    private int iconScale = 82;
    #region Get Score Popup Controller
    public override PopupType GetPopupType()
    {
        return PopupType.Result;
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        // panelGroup is filled only in SetupPopUp, so if Start runs first this throws on null.
        foreach (var panel in panelGroup)
        {
            // Unity's overloaded comparison treats destroyed components as null, so panels removed
            // since the array was filled are skipped.
            if (panel != null)
                panel.enabled = false;
        }
        for (int i = 0; i < bgGroup.Length; i++)
        {
            bgGroup[i].gameObject.active = false;
        }

    }

    void OnEnable()
    {
        UIButtonEventDispatcher dispatcher = okButton.GetComponent<UIButtonEventDispatcher>();
        if (dispatcher != null)
        {
            // The OK button's dispatcher sends clicks to HandleBackButtonClick, which confirms the
            // result.
            dispatcher.ClickHandler += HandleBackButtonClick;
        }
    }
    #endregion
    #region Implement PopupController
    /// <summary>
    /// 設定彈出視窗
    /// </summary>
    /// <param name="pHandler">彈出處理</param>
    /// <param name="pDef">設定資訊</param>
    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        responseHandler = pHandler;

        if (pDef.AttributeMap[KEY_SELECTED_HERO] != null)
        {
            string heroId = (string)pDef.AttributeMap[KEY_SELECTED_HERO];
            // Drops the first four characters and makes the number zero-based: "id0012" gives
            // "12", which becomes index 11.
            heroIndex = int.Parse(heroId.Substring(4)) - 1;
            for (int i = 0; i < dummyHero.Length; i++)
            {
                // Every hero model starts hidden; FadeInFinished shows only the selected one, and
                // only on victory.
                dummyHero[i].gameObject.SetActive(false);
            }
        }

        if (pDef.AttributeMap[KEY_RESULT_TITLE] != null)
        {
            // A title other than Victory, Fail or Draw leaves the label text and colour as set in
            // the prefab.
            if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Victory")
            {
                resultTitleLabel.Text = Localization.instance.Get("txt_Victory");
                resultTitleLabel.color = victoryColor;
            }
            else if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Fail")
            {
                resultTitleLabel.Text = Localization.instance.Get("txt_Fail");
                resultTitleLabel.color = failColor;
            }
            else if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Draw")
            {
                resultTitleLabel.Text = Localization.instance.Get("txt_Draw");
                resultTitleLabel.color = drawColor;
            }

        }
        int coins = 0;
        if (pDef.AttributeMap[KEY_AWARD_COIN_NUM] != null)
        {
            // Awarded and picked amounts are added: 30 awarded and 12 picked show "x 42". A
            // missing key counts as 0, and text that is not a number makes int.Parse throw.
            coins += int.Parse(pDef.GetAttributeValue(KEY_AWARD_COIN_NUM));

        }

        if (pDef.AttributeMap[KEY_PICKED_COIN_NUM] != null)
        {
            coins += int.Parse(pDef.GetAttributeValue(KEY_PICKED_COIN_NUM));

        }

        totalCoinsLabel.Text = "x " + coins.ToString();

        int gems = 0;
        if (pDef.AttributeMap[KEY_AWARD_GEM_NUM] != null)
        {
            gems += int.Parse(pDef.GetAttributeValue(KEY_AWARD_GEM_NUM));
        }

        if (pDef.AttributeMap[KEY_PICKED_GEM_NUM] != null)
        {
            gems += int.Parse(pDef.GetAttributeValue(KEY_PICKED_GEM_NUM));
        }

        totalGemsLabel.Text = "x " + gems.ToString();

        if (gems == 0)
        {
            gemsInfo.gameObject.SetActive(false);

            coinsInfo.localPosition = new Vector3(coinsInfo.localPosition.x, coinsInfo.localPosition.y - 50, coinsInfo.localPosition.z);
        }

        if (pDef.AttributeMap[KEY_BATTLE_RESULT] != null)
        {
            if ((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Win)
            {
                if (pDef.AttributeMap[KEY_PICKED_ITEM_ICONS] != null)
                {
                    // Icon names arrive comma-separated; each becomes a ResultItem instance
                    // parented under itemTable at zero position and unit scale.
                    string[] iconNames = pDef.GetAttributeValue(KEY_PICKED_ITEM_ICONS).Split(',');
                    for (int i = 0; i < iconNames.Length; i++)
                    {
                        ResultItem icon = (ResultItem)Instantiate(iconPrefab);
                        icon.ItemIcon.spriteName = iconNames[i];
                        icon.ItemIcon.MakePixelPerfect();

                        Transform trans = icon.transform;
                        trans.parent = itemTable.transform;
                        icon.gameObject.transform.localPosition = Vector3.zero;
                        icon.gameObject.transform.localScale = Vector3.one;

                        UIPanel itemPanel = icon.GetComponent<UIPanel>();
                        if (itemPanel != null)
                        {
                            // Removes the copy's own UIPanel, so the icon is drawn by a panel
                            // above it in the hierarchy.
                            GameObject.Destroy(itemPanel);
                        }
                    }

                    // Lays out all the new icons as a table once they have been added.
                    itemTable.Reposition();
                }

            }

            // A draw gets the win background; only a loss gets the lost background and a hint.
            if ((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Win || (int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Draw)
            {
                bgGroup[0].SetSprite(bgData[0], bgGroup[0].GetSpriteIdByName("results_bg_win"));

            }
            else if ((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Lose)
            {
                bgGroup[0].SetSprite(bgData[1], bgGroup[0].GetSpriteIdByName("results_bg_lost"));

                //tips
                var profile = Manager.UserProfileManager.GetSelectedProfile();
                var stageLevel = Manager.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);

                int loseHintsNum = 1;


                // Walks the ascending thresholds and stops at the first one above the stage level;
                // at stage level 10, the thresholds 1, 3 and 9 pass, so loseHintsNum is 3.
                for (int i = 0; i < HINTS_UNLOCK_STAGE.Length; i++)
                {
                    if (HINTS_UNLOCK_STAGE[i] <= stageLevel)
                    {
                        loseHintsNum = i + 1;
                    }
                    else
                    {
                        break;
                    }

                }

                // Unity's integer Random.Range excludes its upper bound: with 3 this yields 1 or
                // 2, giving txt_LoseHint01 or txt_LoseHint02. When both bounds are 1, it yields 1.
                int rnd = UnityEngine.Random.Range(1, loseHintsNum);
                hints.Text = Localization.instance.Get("txt_LoseHint" + rnd.ToString("00"));
                hintsChar.GetComponent<TweenPosition>().enabled = true;
            }

            //刷新
            bgGroup[0].ForceBuild();
        }

        // Collected only on the first setup; later calls reuse the same array.
        if (panelGroup == null)
        {
            panelGroup = GetComponentsInChildren<UIPanel>();
        }

        // disable all panel (different with other popup window (  OneButton , TwoButton  ) , you need to call panel show during popup is showing )
        foreach (var panel in panelGroup)
        {
            if (panel != null)
                panel.enabled = false;
        }

        // Ready right after setup; FadeInFinished clears this again until FinishSlide runs.
        isReady = true;
    }



    /// <summary>
    /// Show this popup.
    /// </summary>
    public override void Show()
    {
        Debug.Log(Time.time + "Show");

        screenPlane.enabled = true;
        screenPlane.gameObject.active = true;

        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            // First stage: fade the tween from 0 to 1 and continue in FadeInFinished, which runs
            // immediately when there is no tween.
            animationObject.callWhenFinished = "FadeInFinished";
            animationObject.from = 0;
            animationObject.to = 1;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            FadeInFinished();
        }
    }

    void FadeInFinished()
    {
        foreach (var panel in panelGroup)
        {
            if (panel != null)
                panel.enabled = true;
        }
        for (int i = 0; i < bgGroup.Length; i++)
        {
            bgGroup[i].gameObject.active = true;
        }

        // Victory is detected by comparing the title text with the localized victory string set in
        // SetupPopUp; heroIndex must fall within dummyHero.
        if (resultTitleLabel.Text == Localization.instance.Get("txt_Victory"))
        {
            dummyHero[heroIndex].gameObject.SetActive(true);
            dummyHero[heroIndex].animation.Play("Hurray");
        }

        // Counts as showing from here, but isReady stays false until FinishSlide.
        isShowing = true;
        isReady = false;
        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            // Second stage: runs the same tween back from 1 to 0 and reports OnShowAnimationEnd to
            // the manager when it ends.
            animationObject.from = 1;
            animationObject.to = 0;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            OnShowAnimationEnd();
        }
    }

    /// <summary>
    /// Hide this popup.
    /// </summary>
    public override void Hide()
    {
        screenPlane.enabled = true;
        isReady = false;
        if (animationObject)
        {
            // With no receiver, nothing is called back when this fade ends; without a tween, Hide
            // changes only isReady and the backdrop.
            animationObject.eventReceiver = null;
            animationObject.from = 0;
            animationObject.to = 1;
            animationObject.Reset();
            animationObject.enabled = true;
        }
    }

    /// <summary>
    /// Called when show finish.
    /// </summary>
    public override void FinishShow()
    {
        // Unlike the base version, this neither sets isReady nor notifies the handler; FinishSlide
        // does both.
        Debug.Log(Time.time + "FinishShow");

        // Enable raycast hit only when PopupController is ready & showing.
        screenPlane.enabled = true;
    }

    public void FinishSlide()
    {
        Debug.Log(Time.time + "FinishSlide");

        // Base FinishShow sets isReady and sends FinishShow to the handler; only then does the OK
        // button act.
        base.FinishShow();
    }

    /// <summary>
    /// Called when hide finish.
    /// </summary>
    public override void FinishHide()
    {
        Debug.Log(Time.time + "FinishHide");

        // The panels go dark before base FinishHide clears isShowing and reports FinishHide; after
        // that the object is destroyed.
        foreach (var panel in panelGroup)
        {
            if (panel != null)
                panel.enabled = false;
        }

        // Hide screenPlane
        screenPlane.gameObject.active = false;

        base.FinishHide();

        Destroy(this.gameObject);
    }
    #endregion

    #region Event Handler
    private void HandleBackButtonClick(GameObject sender)
    {
        // Base ConfirmPressed sends Confirm to the handler and hides the popup by its ticket, but
        // only when the popup is ready and showing.
        ConfirmPressed();
    }

    #endregion
}
