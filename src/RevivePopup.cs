using UnityEngine;
using System;
/// <summary>
/// 再次退出彈出視窗
/// </summary>
public class RevivePopup : PopupController
{
    /// <summary>
    /// 螢幕灰階 Plane
    /// </summary>
    [SerializeField]
    private UISprite screenPlane;

    /// <summary>
    /// Title label
    /// </summary>
    [SerializeField]
    private UISysFontLabel title;

    /// <summary>
    /// Message label
    /// </summary>
    [SerializeField]
    private UISysFontLabel message;

    /// <summary>
    /// Count Down Label
    /// </summary>
    [SerializeField]
    private UISysFontLabel countDownMessage;

    /// <summary>
    /// Remaining Coin Label
    /// </summary>
    [SerializeField]
    private UISysFontLabel coinNum;
	
	/// <summary>
	/// Remaining Gem Label
	/// </summary>
	[SerializeField]
	private UISysFontLabel gemNum;
    /// <summary>
    /// OK Button
    /// </summary>
    [SerializeField]
    private UIImageButton okButton;

    /// <summary>
    /// Cancel Button
    /// </summary>
    [SerializeField]
    private UIImageButton cancelButton;

    /// <summary>
    /// Items panel
    /// </summary>
    [SerializeField]
    private Transform itemPanel;

    /// <summary>
    /// The prefab of icon of items in the items panel
    /// </summary>
    [SerializeField]
    private UISprite iconPrefab;

    /// <summary>
    /// 動畫物件
    /// </summary>
    [SerializeField]
    private TweenScaleWithBounce animationObject;

    #region Working fields

    /// <summary>
    /// 暫存外 Call 設定彈出視窗資訊
    /// </summary>
    private Definition def;

    /// <summary>
    /// 彈出視窗組態檔資訊
    /// </summary>
    private Configuration config;

    /// <summary>
    /// 倒數計時限制秒數
    /// </summary>
    private float countDownLimit;

    /// <summary>
    /// 目前正在倒數
    /// </summary>
    private float pauseStartTime;

    /// <summary>
    /// 完成倒數
    /// </summary>
    private bool isCompleteCountDown;

    private int iconScale = 56;

    #endregion

    #region Get Revive Popup Controller

    /// <summary>
    /// 取得彈出視窗種類
    /// </summary>
    /// <returns>彈出視窗種類</returns>
    public override PopupType GetPopupType()
    {
        return PopupType.Revive;
    }
    #endregion

    #region Implement PopupController

    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        responseHandler = pHandler;

        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.Text = pDef.GetAttributeValue("Message");
        }

        // Using custom OK button label
        if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
        {
            // A custom OK label hides the cancel button's graphic but keeps its object active.
            cancelButton.target.enabled = false;
            cancelButton.gameObject.active = true;

        }

        // Using custom Cancel button label
        if (pDef.AttributeMap["CancelButtonLabel"] != null)
        {
            cancelButton.target.enabled = true;
            cancelButton.gameObject.active = true;

        }

        if (pDef.AttributeMap["CountDownSecond"] != null)
        {
            // CountDownSecond must be a string holding a number in seconds; the timer runs only
            // when it is above 0.
            countDownLimit = float.Parse((string)pDef.AttributeMap["CountDownSecond"]);
            countDownMessage.Text = countDownLimit.ToString();
        }
        else
        {
            countDownMessage.Text = " ";
        }

        if (pDef.AttributeMap["PickedCoinNum"] != null)
        {
            coinNum.Text = " x "+pDef.GetAttributeValue("PickedCoinNum");
        }
		
		if (pDef.AttributeMap["revivePotionQty"] != null)
        {
            gemNum.Text = " x "+pDef.GetAttributeValue("revivePotionQty");
        }

        if (pDef.AttributeMap["PickedItemIcons"] != null)
        {
            string[] iconNames = pDef.GetAttributeValue("PickedItemIcons").Split(',');
            // Icons are 64 apart and centred on 0; for example 3 icons sit at -64, 0 and 64.
            int startPos = -32 * (iconNames.Length - 1);
            for (int i = 0; i < iconNames.Length; i++)
            {
                UISprite icon = (UISprite)Instantiate(iconPrefab);
                icon.spriteName =  iconNames[i];
                icon.MakePixelPerfect();
    
                Transform trans = icon.transform;
                trans.parent = itemPanel;
                // Width is fixed at 56, and height is scaled by the same ratio to keep the
                // sprite's aspect.
                trans.localScale = new Vector3(iconScale, trans.localScale.y * (iconScale / trans.localScale.x), 1f);
                trans.localPosition = new Vector3(startPos, 0, 1);

                startPos += 64;
            }
        }

        isReady = true;
    }

    /// <summary>
    /// 秒數倒數更新暫停計時器
    /// </summary>
    public void Update()
    {
        // pauseStartTime of 0 means not counting; FinishShow sets it, and CompleteCountDown resets
        // it.
        if (pauseStartTime != 0 && countDownLimit > 0)
        {
            // Real time is used so the countdown still runs while game time is paused.
            countDownLimit -= Time.realtimeSinceStartup - pauseStartTime;
            pauseStartTime = Time.realtimeSinceStartup;

            UpdateCountDown(countDownLimit);

            if (countDownLimit <= 0)
            {
                CompleteCountDown();
            }
        }
    }
    #endregion

    #region PopupController (use UITween) implementation

    /// <summary>
    /// 秀出彈出視窗(呼叫動畫播放)
    /// </summary>
    public override void Show()
    {
        GetComponent<UIPanel>().enabled = true;

        //  show screenPlane
        screenPlane.enabled = true;
        screenPlane.gameObject.active = true;

        isShowing = true;
        isReady = false;
        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            OnShowAnimationEnd();
        }
    }

    /// <summary>
    /// 隱藏彈出視窗(呼叫動畫播放)
    /// </summary>
    public override void Hide()
    {
        screenPlane.enabled = false;

        isReady = false;
        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnHideAnimationEnd";
            animationObject.reverseTween = true;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            OnHideAnimationEnd();
        }
    }

    /// <summary>
    /// 完成開啟視窗動畫
    /// </summary>
    public override void FinishShow()
    {
        // Enable raycast hit only when PopupController is ready & showing.
        screenPlane.enabled = true;
        base.FinishShow();

        // 開啟彈出視窗即準備倒數計時
        if (countDownLimit > 0)
        {
            // Counting starts only after the show tween, so the tween's time is not taken off the
            // limit.
            pauseStartTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// 完成關閉視窗動畫
    /// </summary>
    public override void FinishHide()
    {
        GetComponent<UIPanel>().enabled = false;

        // Hide screenPlane
        screenPlane.gameObject.active = false;

        base.FinishHide();

        // Timesup goes out only after the base FinishHide, so the owner receives FinishHide first.
        if (isCompleteCountDown && responseHandler != null)
        {
            responseHandler(PopupResponse.Timesup);
        }

        Destroy(this.gameObject);
    }
    #endregion

    #region Processing

    /// <summary>
    /// 更新倒數秒數
    /// </summary>
    /// <param name="value">倒數秒數</param>
    private void UpdateCountDown(float value)
    {
        // This rounds to whole seconds and clamps at 0 so the last tick never shows a negative
        // number.
        countDownMessage.Text = Math.Max(0, value).ToString("0");
    }

    /// <summary>
    /// 完成倒數計時
    /// </summary>
    public void CompleteCountDown()
    {
        // The flag is set before Hide, since with no tween FinishHide runs inside Hide and sends
        // Timesup only when the flag is already set.
        isCompleteCountDown = true;
        Hide();
        pauseStartTime = 0;
    }
    #endregion
}
