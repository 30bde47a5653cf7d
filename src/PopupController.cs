using UnityEngine;

/// <summary>
/// 彈出視窗基底處理類別
/// </summary>
public class PopupController : MonoBehaviour
{
    /// <summary>
    /// 自訂OK按鈕標籤使用的訊息Key
    /// </summary>
    public const string KEY_OK_BTN_LABEL = "OKButtonLabel";

    /// <summary>
    /// Local z of a popup's parts: the window, its texts and image, the image background (behind
    /// the image) and its buttons.
    /// </summary>
    public const float WINDOW_POSITION_Z = -1f;
    public const float WINDOW_MESSAGE_POSITION_Z = -3f;
    public const float WINDOW_MESSAGE_BACKGROUND_Z = -2f;
    public const float WINDOW_PARENT_POSITION_Z = 0f;

    #region public fields

    /// <summary>
    /// 秀出此彈出視窗時的Ticket值, 當再次呼叫彈出動作時會進行比對
    /// </summary>
    public int showTicket;

    /// <summary>
    /// A delegate instance which handle this popup's response during showing
    /// </summary>
    public PopupHandler responseHandler;
    #endregion

    /// <summary>
    /// 處理彈出視窗回應類別方法
    /// </summary>
    /// <param name="response">回應動作</param>
    public delegate void PopupHandler(PopupResponse response);
    #region member fields

    /// <summary>
    /// 略過動畫展現
    /// </summary>
    protected bool skipAnimation;

    /// <summary>
    /// 是否準備好
    /// </summary>
    protected bool isReady;

    /// <summary>
    /// 是否秀出中
    /// </summary>
    protected bool isShowing;
    #endregion

    #region Properties

    /// <summary>
    /// 設定或取得是否略過動畫
    /// </summary>
    public bool SkipAnimation
    {
        get
        {
            return skipAnimation;
        }
        set
        {
            skipAnimation = value;
        }
    }

    /// <summary>
    /// 設定或取得是否準備好
    /// </summary>
    public bool IsReady
    {
        get
        {
            return isReady;
        }
        set
        {
            isReady = value;
        }
    }
    #endregion

    /// <summary>
    /// 取得彈出視窗種類
    /// </summary>
    /// <returns>彈出視窗種類</returns>
    public virtual PopupType GetPopupType()
    {
        return PopupType.None;
    }

    #region Show & Hide - RootPopupController events
    /// <summary>
    /// 秀出視窗處理
    /// </summary>
    public virtual void Show()
    {
        Debug.Log("Show");
    }

    /// <summary>
    /// 隱藏視窗處理
    /// </summary>
    public virtual void Hide()
    {
        Debug.Log("Hide");
        isReady = false;
    }

    /// <summary>
    /// 完成開啟視窗動畫
    /// </summary>
    public virtual void OnShowAnimationEnd()
    {
        Manager.PopupManager.OnPopupShowFinished(this);
    }

    /// <summary>
    /// 完成關閉視窗動畫
    /// </summary>
    public virtual void OnHideAnimationEnd()
    {
        Manager.PopupManager.OnPopupHideFinished(this);
    }

    /// <summary>
    /// 完成初始化視窗工作,將此彈出視窗設為準備
    /// 當此彈出視窗送需要進行初始化時將不接受新的彈出動作
    /// </summary>
    public virtual void FinishShow()
    {
        // Buttons check isReady and isShowing, so they work only after this runs and before the
        // next Hide.
        isReady = true;
        if (responseHandler != null)
        {
            responseHandler(PopupResponse.FinishShow);
        }
    }

    /// <summary>
    /// 完成隱藏視窗工作
    /// </summary>
    public virtual void FinishHide()
    {
        // isShowing stays true through the hide tween and is cleared only here, at the end.
        isShowing = false;
        if (responseHandler != null)
        {
            responseHandler(PopupResponse.FinishHide);
        }
    }
    #endregion

    #region Setup Popup Controller - Defined in child class
    /// <summary>
    /// 設定此彈出視窗
    /// </summary>
    /// <param name="pHandler">Popup event handler</param>
    /// <param name="pDef">視窗定義資料</param>
    public virtual void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        Debug.Log("SetupPopUp");
    }

    /// <summary>
    /// 設定彈出視窗
    /// </summary>
    /// <param name="pHandler">Popup event handler</param>
    /// <param name="pConfig">視窗組態檔</param>
    /// <param name="pDef">視窗定義資料</param>
    public virtual void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        Debug.Log("SetupPopUp");
    }
    #endregion

    #region Processing - Button Response
    /// <summary>
    /// Confirm button pressed.
    /// </summary>
    public virtual void ConfirmPressed()
    {
        if (isReady && isShowing)
        {
            if (responseHandler != null)
            {
                responseHandler(PopupResponse.Confirm);
            }

            // The owner's handler runs before hiding, so it still sees the popup as showing.
            Manager.PopupManager.HidePopup(showTicket);
        }
    }

    /// <summary>
    /// Cancel button pressed.
    /// </summary>
    public virtual void CancelPressed()
    {
        if (isReady && isShowing)
        {
            if (responseHandler != null)
            {
                responseHandler(PopupResponse.Cancel);
            }

            Manager.PopupManager.HidePopup(showTicket);
        }
    }

    /// <summary>
    /// Close button pressed.
    /// </summary>
    public virtual void ClosePressed()
    {
        if (isReady && isShowing)
        {
			if (responseHandler != null)
			{
				responseHandler(PopupResponse.Close);
			}

			// Close alone plays a sound; Confirm and Cancel are silent.
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.PopupClose);

			Manager.PopupManager.HidePopup(showTicket);
        }
    }
    #endregion
}
