/*
 * Builds a modal banner popup from a Definition's attribute map: text labels, a bundled sprite or
 * a banner image downloaded from a URL, and which of the OK, cancel and close buttons appear.
 * SetupPopUp fills the widgets and sets isReady. Show enables the panel and screen plane and plays
 * the bounce tween forward, and the tween calls OnShowAnimationEnd by name when it finishes. Hide
 * plays the tween in reverse toward OnHideAnimationEnd. FinishHide frees the material and texture
 * that LoadTexture created and destroys the popup's GameObject, so an instance is not shown again
 * after it hides.
 */
using System.Collections;
using UnityEngine;

public class BannerPopup : PopupController
{
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private UISlicedSprite backgound;
    [SerializeField]
    private UISysFontLabel title;
    [SerializeField]
    private UISysFontLabel imageTitle;
    [SerializeField]
    private UISysFontLabel message;
    [SerializeField]
    private UIImageButton okButton;
    [SerializeField]
    private UIImageButton cancelButton;
    [SerializeField]
    private UIImageButton closeButton;
    [SerializeField]
    private TweenScaleWithBounce animationObject;
    [SerializeField]
    private UITexture bannerImg;

    [SerializeField]
    private UISprite image;

    private Definition def;
    private Configuration config;

    [SerializeField]
    private PopupType popupType = PopupType.Message;
    private int imageScale = 71;

    /// <summary>
    /// Created by LoadTexture and owned by this popup; FinishHide destroys both so the downloaded
    /// image does not outlive the popup.
    /// </summary>
    private Material mMat;
    private Texture2D mTex;

    public override PopupType GetPopupType()
    {
        return popupType;
    }

    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        this.responseHandler = pHandler;
        this.def = pDef;

        // The labels start as a single space and keep it when their attribute is absent.
        title.Text = " ";
        message.Text = " ";


        // Any non-null imgUrl starts a download. The sprite, image title and background are hidden
        // so the downloaded banner takes their place.
        if (pDef.AttributeMap["imgUrl"] != null)
        {
            // The coroutine keeps running after this method returns, so isReady is set before the
            // image arrives.
            StartCoroutine(LoadTexture((string)pDef.AttributeMap["imgUrl"]));
            image.enabled = false;
            imageTitle.enabled = false;
            backgound.enabled =false;
        }

        if (pDef.AttributeMap["bannerImgName"] != null)
        {
            image.spriteName = (string)pDef.AttributeMap["bannerImgName"];
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.Text = pDef.GetAttributeValue("Message");
        }

        if (pDef.AttributeMap["ImgTitle"] != null)
        {
            imageTitle.Text = pDef.GetAttributeValue("ImgTitle");
        }

        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }

        // Only the key's presence matters, not its value. The close button is shown, and cancel's
        // GameObject is activated while its target widget is disabled.
        if (pDef.AttributeMap["OKButtonVisible"] != null)
        {
            closeButton.target.enabled = true;
            closeButton.gameObject.active = true;
            cancelButton.target.enabled = false;
            cancelButton.gameObject.active = true;
        }

        // This block runs after the OKButtonVisible block, so its value decides the close button's
        // final visibility. bool.Parse accepts only "true" or "false" in any letter case and
        // throws on anything else.
        if (closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null)
        {
            bool isVisible = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
            closeButton.target.enabled = isVisible;
            closeButton.gameObject.active = isVisible;
        }

        isReady = true;
    }

    /// <summary>
    /// Lays out the buttons according to which label keys are present. When both keys exist, the
    /// CancelButtonLabel block runs last and wins: close is hidden, cancel sits at x = -75 and OK
    /// at x = 75.
    /// </summary>
    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        this.responseHandler = pHandler;

        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }
		
        if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
        {
			// With only an OK label, OK is centred horizontally at y = -168.
			okButton.transform.localPosition = new Vector3 (0, -168, 0);
            closeButton.target.enabled = true;
            closeButton.gameObject.active = true;
            cancelButton.target.enabled = false;
            cancelButton.gameObject.active = true;
        }

        if (pDef.AttributeMap["CancelButtonLabel"] != null)
        {
			cancelButton.transform.localPosition = new Vector3 (-75, -168, 0);
			okButton.transform.localPosition = new Vector3 (75, -168, 0);
            closeButton.target.enabled = false;
            closeButton.gameObject.active = false;
            cancelButton.target.enabled = true;
            cancelButton.gameObject.active = true;
        }

        isReady = true;
    }

    public override void Show()
    {
        this.GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = true;
        screenPlane.gameObject.active = true;
        this.isShowing = true;
        // isReady stays false while the tween plays, until the end-of-animation path runs.
        this.isReady = false;
        if (animationObject)
        {
            // The tween reports completion by sending the named method to eventReceiver, so the
            // string must match a method on this GameObject.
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

    public override void Hide()
    {
        // The dimming plane goes away at once while the popup scales out.
        screenPlane.enabled = false;
        this.isReady = false;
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

    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    public override void FinishHide()
    {
        this.GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.active = false;
        base.FinishHide();

        // Objects created with new Material and downloaded textures are not freed with the
        // GameObject, so they are destroyed explicitly first.
        if (mMat != null) Destroy(mMat);
        if (mTex != null) Destroy(mTex);
        Destroy(this.gameObject);
    }

    public override void ConfirmPressed()
    {
        // A press on an inactive OK button is dropped. When okButton is not assigned, the press
        // still goes through.
        if (okButton != null && okButton.gameObject.active == false)
            return;
        base.ConfirmPressed();
    }

    public override void CancelPressed()
    {
        if (cancelButton != null && cancelButton.gameObject.active == false)
            return;
        base.CancelPressed();
    }

    public override void ClosePressed()
    {
        if (closeButton != null && closeButton.gameObject.active == false)
            return;
        base.ClosePressed();
    }

    private IEnumerator LoadTexture(string bannerUrl)
    {
        WWW www = new WWW(bannerUrl);
        // Yielding the WWW object suspends the coroutine until the download completes.
        yield return www;
        mTex = www.texture;

        if (mTex != null)
        {
            // If the widget already has a material, it is copied so the shared material is not
            // changed. Otherwise a new material is built on the Unlit/Transparent Colored shader.
            if (bannerImg.material == null)
            {
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            else
            {
                mMat = new Material(bannerImg.material);
            }

            bannerImg.material = mMat;
            mMat.mainTexture = mTex;
            // Resizes the widget to the downloaded texture's pixel dimensions.
            bannerImg.MakePixelPerfect();
        }
        www.Dispose();
    }
}
