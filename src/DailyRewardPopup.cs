/*
 * Shows a seven-day reward calendar. DailyRewardContent fills one day's cell, and DailyRewardPopup
 * builds the row of cells and runs the popup show and hide cycle. SetupPopUp with a Definition
 * clones the dailyRewardContent template seven times under dayContent, 110 units apart. It looks
 * up each day's gift definition under the keys "1" to "7" in Manager.GiftConfig and highlights the
 * day equal to Manager.DailyRewardManager.AwardGift. Show and Hide play a bounce tween whose
 * completion callbacks are named by string, and FinishHide destroys the popup.
 */
using UnityEngine;

public class DailyRewardContent : MonoBehaviour 
{
    public const string KEY_IMAGE_AWARD = "daily_bar_5";
    public const string KEY_IMAGE_AWARD_HIGHLIGHT = "daily_bar_5_glow";

    private const float DRAW_REWARD_Y = -60.0f;
    private const float DRAW_REWARD_COOKIE = -10.0f;
    private const float DRAW_REWARD_GEMS = -120.0f;

    [SerializeField]
    private UISprite awardImage;
    [SerializeField]
    private UISprite awardGlowImage;
    [SerializeField]
    private UISprite cookiesImage;
    [SerializeField]
    private UISprite gemsImage;
    [SerializeField]
    private UISysFontLabel awardGems;
    [SerializeField]
    private UISysFontLabel awardCookies;
    [SerializeField]
    private UISysFontLabel awardDay;

    /// <summary>
    /// Fills one calendar cell. The day label is built from the localized "txt_Day" format with the
    /// definition's Key.
    /// </summary>
    public void SetupContent(Definition giftDef, bool highLight)
    {
        bool isHideAward = false;
        Localization loc = Localization.instance;
        awardDay.Text = string.Format(loc.Get("txt_Day"), giftDef.Key);

        // The cookie reward is shown only when the key exists and parses to a nonzero value.
        // int.Parse throws on text that is not a number.
        if (giftDef.AttributeMap.ContainsKey("Cookies") && int.Parse(giftDef.GetAttributeValue("Cookies")) != 0)
        {
            // The cookie and gem sprites both take their name from the same Icon attribute.
            cookiesImage.spriteName = (string)(giftDef.AttributeMap["Icon"]);
            cookiesImage.MakePixelPerfect();
            cookiesImage.enabled = true;
            awardCookies.enabled = true;
            // The amount is followed by a line break and "X", giving a two-line label.
            awardCookies.Text = (string)(giftDef.AttributeMap["Cookies"]) + "\nX";
        }
        else
        {
            isHideAward = true;
            cookiesImage.enabled = false;
            awardCookies.enabled = false;
        }

        if (giftDef.AttributeMap.ContainsKey("Gems") && int.Parse(giftDef.GetAttributeValue("Gems")) != 0)
        {
            gemsImage.spriteName = (string)(giftDef.AttributeMap["Icon"]);
            gemsImage.MakePixelPerfect();
            gemsImage.enabled = true;
            awardGems.enabled = true;
            awardGems.Text = (string)(giftDef.AttributeMap["Gems"]) + "\nX";
        }
        else
        {
            isHideAward = true;
            gemsImage.enabled = false;
            awardGems.enabled = false;
        }

        // Days that are not highlighted are tinted to half grey. Both branches set every tint, so
        // the result does not depend on the template's starting colours.
        if (!highLight)
        {
            awardImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            gemsImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            cookiesImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        else
        {
            awardImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            gemsImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            cookiesImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        } 
    }
}

public class DailyRewardPopup : PopupController
{
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private UISysFontLabel title;
    [SerializeField]
    private UISysFontLabel message;
    [SerializeField]
    private UIImageButton closeButton;
    [SerializeField]
    private TweenScaleWithBounce animationObject;

    [SerializeField]
    private Transform dayContent;

    [SerializeField]
    private DailyRewardContent dailyRewardContent;

    private Definition def;
    private Configuration config;

    [SerializeField]
    private PopupType popupType = PopupType.DailyReward;
    private int imageScale = 71;

    public override PopupType GetPopupType()
    {
        return popupType;
    }

    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        this.responseHandler = pHandler;
        this.def = pDef;

        // Title and message are set only when present; otherwise the labels keep the template's
        // text.
        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.Text = pDef.GetAttributeValue("Message");
        }

        if (closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null)
        {
            // bool.Parse throws on any value other than "true" or "false".
            bool isVisible = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
            closeButton.target.enabled = isVisible;
            closeButton.gameObject.active = isVisible;
        }

        DailyRewardContent drc;
        // Days are 1-based so that i matches both the gift keys and AwardGift.
        for (int i = 1; i <= 7; i++)
        {
            // Clones the template cell. The template itself is left in place.
            drc = Instantiate(dailyRewardContent) as DailyRewardContent;
            // This local variable hides the component's own transform property inside the loop.
            Transform transform = drc.gameObject.transform;
            // The parent is set before scale and position so both are applied relative to
            // dayContent.
            transform.parent = dayContent.transform;
            transform.localScale = Vector3.one;
            Vector3 drcPos = Vector3.zero;
            // Mathf.Ceil(3.5) is 4, so x = (i - 4) * 110. Day 1 sits at -330, day 4 at 0 and day 7
            // at 330, centring the row on dayContent.
            drcPos.x = (i - Mathf.Ceil(7 / 2.0f)) * 110;
            drcPos.y = -2;
            transform.localPosition = drcPos;
            bool highLight = Manager.DailyRewardManager.AwardGift == i;
            // Each cell's gift definition is looked up by the day number as a string.
            Definition giftDef = Manager.GiftConfig.GetDefinitionByInternalKey(i.ToString());
            drc.SetupContent(giftDef, highLight);
        }

        isReady = true;
    }

    /// <summary>
    /// This overload sets only the title and message and builds no day cells.
    /// </summary>
    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        this.responseHandler = pHandler;
        
        if (pDef.AttributeMap["Title"] != null)
        {
            title.Text = pDef.GetAttributeValue("Title");
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.Text = pDef.GetAttributeValue("Message");
        }
        
        isReady = true;
    }

    public override void Show()
    {
        this.GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = true;
        screenPlane.gameObject.active = true;
        this.isShowing = true;
        // isReady stays false until the show tween's callback path runs.
        this.isReady = false;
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

    public override void Hide()
    {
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

        // This popup creates no textures, so destroying the GameObject is all the cleanup it
        // needs.
        Destroy(this.gameObject);
    }

    public override void ClosePressed()
    {
        // A close press is ignored when the close button's GameObject is inactive.
        if (closeButton != null && closeButton.gameObject.active == false)
            return;
        base.ClosePressed();
    }
}
