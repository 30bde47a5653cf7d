/*
 * Runs the pause window shown over a level: Manager.PopupManager opens and closes it, and the
 * caller's PopupHandler is kept in responseHandler. SetupPopUp places and titles the window, and
 * in the tutorial scene it hides Restart. Show and Hide play a bounce tween whose end callbacks
 * report to the manager; FinishShow and FinishHide switch banner ads on and off, and FinishHide
 * finally destroys the object. Restart and Exit open a second Message popup and set
 * isShowingAlert, so Escape closes that alert first. The alert's answer comes back through
 * ConfirmRestart or ConfirmExit, which report to the handler, hide this popup by its showTicket
 * and load the next scene.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 暫停 Popup
/// </summary>
public class PausePopup : PopupController
{
    /// <summary>
    /// 螢幕灰階 Plane
    /// </summary>
    [SerializeField]
    private UISprite screenPlane;

    /// <summary>
    /// Title Label
    /// </summary>
    [SerializeField]
    private UISysFontLabel title;
	
	/// <summary>
	/// Continue Button
	/// </summary>
	[SerializeField]
	private GameObject continueButton;
	
	/// <summary>
	/// Restart Button
	/// </summary>
    [SerializeField]
    private GameObject restartButton;
	
	/// <summary>
	/// Exit Button
	/// </summary>
	[SerializeField]
	private GameObject exitButton;

    /// <summary>
    /// 動畫物件
    /// </summary>
    [SerializeField]
    private TweenScaleWithBounce animationObject;

    /// <summary>
    /// 暫存外 Call 設定彈出視窗資訊
    /// </summary>
    private Definition def;

    /// <summary>
    /// 是否秀出警告視窗
    /// </summary>
    private bool isShowingAlert;
	
	/// <summary>
	/// Set once OnGUI2's hidden Win button is pressed, and kept so the explanatory label stays
	/// drawn on later frames.
	/// </summary>
	private bool pressWin;

    /// <summary>
    /// 處理按下Android實體返回鍵事件
    /// </summary>
    void Update()
    {
        // Keys are ignored during tweens, because isReady is false from Show until base FinishShow
        // runs, and again from Hide on.
        if (isShowing && isReady)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // With a Restart or Exit alert open, Escape dismisses only that alert (the last
                // popup) and leaves the pause window up; otherwise Escape acts as Continue.
                if (isShowingAlert){
                    isShowingAlert = false;
                    Manager.PopupManager.HideLastPopup();
                }
                else  ResumeGame();
            }
        }
    }


    /// <summary>
    /// 取得彈出視窗種類
    /// </summary>
    /// <returns>彈出視窗種類</returns>
    public override PopupType GetPopupType()
    {
        return PopupType.Pause;
    }

    /// <summary>
    /// 初始化彈出視窗
    /// </summary>
    /// <param name="pHandler">Popup event handler</param>
    /// <param name="pDef">視窗定義資料</param>
    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        responseHandler = pHandler;
        def = pDef;

        // A Hashtable returns null for a missing key, so an absent attribute leaves the prefab's
        // position or title untouched.
        if (pDef.AttributeMap["PopupPosition"] != null)
        {
            // Expects "x,y": for example "0,-40" puts the window at (0, -40, -1). Any other count
            // of parts is ignored, and a part that is not a number makes float.Parse throw.
            string[] popupPosition = pDef.GetAttributeValue("PopupPosition").Split(',');
            if (popupPosition.Length == 2)
            {
                animationObject.transform.localPosition = new Vector3(float.Parse(popupPosition[0]), float.Parse(popupPosition[1]), -1);
            }
        }
        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }
		
		// 如果是Tutorial就把ReStart刪掉
		var scene = Scene.Tutorial;
		// Compares the current scene with the enum name of Scene.Tutorial. The tutorial drops
		// Restart and spreads the two remaining buttons to x = -120 and x = 120.
		if( Manager.SceneManager.CurrentScene.ToString() == Enum.GetName(typeof(Scene),scene) ){
			restartButton.gameObject.SetActive(false);
			continueButton.transform.localPosition = new Vector3(-120, 0, 0);
			exitButton.transform.localPosition = new Vector3(120, 0, 0);
		}
		
        isReady = true;
    }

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
        // The window counts as open at once, but nothing responds to input until the opening tween
        // has finished.
        isReady = false;
        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            // The tween calls this method by name on eventReceiver when it ends; without a tween
            // the callback runs immediately.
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
        // The backdrop stops taking raycast hits as soon as hiding starts, before the reversed
        // tween plays.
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
        //顯示廣告
        if (Manager.M3Wrapper != null)
        {
            // Banner ads run only while the pause window is fully open and are hidden again in
            // FinishHide; both calls are skipped when no wrapper exists.
            Manager.M3Wrapper.LoadBannerAds();
        }
        // Enable raycast hit only when PopupController is ready & showing.
        screenPlane.enabled = true;
        base.FinishShow();
    }

    /// <summary>
    /// 完成關閉視窗動畫
    /// </summary>
    public override void FinishHide()
    {
        //關閉廣告
        if (Manager.M3Wrapper != null)
        {
            Manager.M3Wrapper.HideBannerAds();
        }

        GetComponent<UIPanel>().enabled = false;

        // Hide screenPlane
        screenPlane.gameObject.active = false;

        base.FinishHide();

        // The base call has already sent FinishHide to the handler; destroying the object means
        // each pause window instance is used only once.
        Destroy(this.gameObject);
    }
    #endregion


    #region UI EventHandler

    /// <summary>
    /// Restart按鈕
    /// </summary>
    public void RestartPressed()
    {
		Localization lan = Localization.instance;
        if (isReady && isShowing)
        {
            // The confirmation is a Message popup built from an attribute table: localized title
            // and text, no close button, caution icon. Its ID is the numeric PopupType written as
            // text.
            Hashtable attributeMap = new Hashtable();
            attributeMap.Add("Title", lan.Get("txt_Warning"));
            attributeMap.Add("Message", lan.Get("txt_RestartMsg"));
            attributeMap.Add("CloseButtonVisible", "false");
            attributeMap.Add("PopupIcon", "icon_caution");

            string popupID = ((int)PopupType.Message).ToString();
            Definition def1 = new Definition(popupID);
            def1.AttributeMap = attributeMap;

            Manager.PopupManager.ShowPopup(ConfirmRestart, def1);

            // Makes Update send Escape to the alert instead of resuming.
            isShowingAlert = true;
        }
    }

    /// <summary>
    /// 繼續遊戲按鈕
    /// </summary>
    public void ResumeGame()
    {
        {
            if (isReady && isShowing)
            {
                if (responseHandler != null)
                {
                    responseHandler(PopupResponse.Cancel);
                }

                // Cancel is reported first, then the manager is asked to hide the popup matching
                // the ticket it was shown with.
                Manager.PopupManager.HidePopup(showTicket);
            }
        }
    }

    /// <summary>
    /// Exit 按鈕
    /// </summary>
    public void ExitPressed()
    {

        Localization lan = Localization.instance;

        if (isReady && isShowing)
        {
			var scene = Scene.Tutorial;
			// In the tutorial, Exit skips the confirmation and goes straight to ConfirmExit as if
			// it had been confirmed.
			if( Manager.SceneManager.CurrentScene.ToString() == Enum.GetName(typeof(Scene),scene) ){
				ConfirmExit( PopupResponse.Confirm);
			} else {
				Hashtable attributeMap = new Hashtable();
				attributeMap.Add("Title", lan.Get("txt_CWarning"));
				attributeMap.Add("Message", lan.Get("txt_ExitMsg"));
				attributeMap.Add("CloseButtonVisible", "false");
				attributeMap.Add("PopupIcon", "icon_caution");

				string popupID = ((int)PopupType.Message).ToString();
				Definition def1 = new Definition(popupID);
				def1.AttributeMap = attributeMap;

				Manager.PopupManager.ShowPopup(ConfirmExit, def1);

				isShowingAlert = true;
			}

        }
    }

    /// <summary>
    /// 確認是否離開
    /// </summary>
    /// <param name="response">回應動作</param>
    private void ConfirmExit(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
			
				Manager.UserProfileManager.ActiveTutorial = false;

                // Only the Close report and hiding depend on readiness; the tutorial flags and the
                // scene load below run in every confirmed case.
                if (isReady && isShowing)
                {
                    if (responseHandler != null)
                    {
                        responseHandler(PopupResponse.Close);
                    }

                    Manager.PopupManager.HidePopup(showTicket);
                }
				
				//問題:新手教學未完成就退出，新手教學流程須要重來 
				//修正:不管新手教學有無完成，在教學模式中，只要按退出暫停選單，該教學模式就會永久中斷。
				if( Manager.UserProfileManager.isPassedTutorial == false ){
					Manager.UserProfileManager.isPassedTutorial = true;
					Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
				}
				
				Debug.Log( "ConfirmExit - LastScene :" + Enum.GetName(typeof(Scene), Manager.SceneManager.LastScene));
				// Returns to Option when the last scene was Option; otherwise it goes to
				// MapSelection.
				if( Manager.SceneManager.LastScene == Scene.Option ){
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
				} else {
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
				}
                break;
            case PopupResponse.Cancel:
            case PopupResponse.Close:
                // Declining clears the flag, so Escape resumes the game again; any response other
                // than these three is ignored.
                isShowingAlert = false;
                break;
        }
    }

    /// <summary>
    /// 確認重新挑戰
    /// </summary>
    /// <param name="response">回應動作</param>
    private void ConfirmRestart(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                if (isReady && isShowing)
                {
                    if (responseHandler != null)
                    {
                        responseHandler(PopupResponse.Confirm);
                    }

                    Manager.PopupManager.HidePopup(showTicket);
                }

                // PlayGame is reloaded after a confirmed restart even if the pause window was no
                // longer ready.
                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
                break;
            case PopupResponse.Cancel:
            case PopupResponse.Close:
                isShowingAlert = false;
                break;
        }

    }
    #endregion
    
    
    public void OnGUI2(){
    	
    	GUI.color = new Color(0, 0, 0, 0);
    	
    	// Draws a 100x100 button at the right edge, centred vertically and fully transparent
    	// because of the zero alpha above. Pressing it ends the level as a win through the
    	// LevelManager found on the GameCore object.
    	if(GUI.Button(new Rect( Screen.width - 100, Screen.height/2 - 50, 100, 100 ),"Win") ){
    		pressWin = true;
    		LevelManager level = GameObject.Find("GameCore").GetComponent<LevelManager>();
    		level.ProcessGameEnd(PlayerWinLose.Win);
    	}
    	
    	if(pressWin){
    		GUI.color = new Color(1, 1, 1, 1);
    		GUI.Label(new Rect( Screen.width - 100, Screen.height/2 - 50, 100, 100 ),"Pressed \"Win\"\nPress continue and wait to win");
    	}
    }
}
