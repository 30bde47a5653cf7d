/*
 * Binds one hero skill to a UIFilledButton. SetupButton copies the skill's icon and cooldown into
 * the button and leaves it greyed and unpressable. TriggerSkill forwards a press to heroControl
 * and restarts the fill with the hero's remaining cooldown. Lock, unlock and debuff methods change
 * tint, visibility and overlay. Start must run before SetupButton, because filledButton is only
 * fetched there, and buttons sort by buttonIndex through CompareTo.
 */
using UnityEngine;
using System;
using System.Globalization;

public class SkillButton : MonoBehaviour, IComparable<SkillButton>
{
    // skill active callback
    public delegate void SkillActivedHandler(int spIdx);
    public SkillActivedHandler skillActivedHandler = null;

    public bool isLock = false;
    public int buttonIndex = 0;
	public string buttonOnImageName = "icon_skill_on";
	public string buttonOffImageName = "icon_skill_off";

    public int spIndex;
    public HutongGames.PlayMaker.Actions.HeroControl heroControl = null;
    
    private Definition spDef;
    private UIFilledButton filledButton = null;
    
    [SerializeField]
    protected UISprite bg;
    [SerializeField]
    protected UISprite debuffIcon = null;
    [SerializeField]
    protected TweenAlpha debuffTweenAlpha = null;
    
    private string originalText;

    #region Properties
    public UIFilledButton FilledButton
    {
        get { return filledButton; }
        set { filledButton = value; }
    }

    public Definition SpDef
    {
        get { return spDef; }
        set { spDef = value; }
    }
    #endregion

    public void Start()
    {
        filledButton = GetComponent<UIFilledButton>();
    }

    public virtual void SetupButton(Definition spDef, int spIndex)
    {		
        // Without an icon attribute the default icon_skill names stay.
        if (spDef.GetAttributeValue("icon") != null)
	    {
            buttonOnImageName = spDef.GetAttributeValue("icon");
            buttonOffImageName = spDef.GetAttributeValue("icon") + "_b";
        }

        this.spDef = spDef;
        this.spIndex = spIndex;

        filledButton.normalSprite = buttonOnImageName;
        filledButton.hoverSprite = filledButton.normalSprite;
        filledButton.pressedSprite = filledButton.normalSprite;
        filledButton.disabledSprite = filledButton.normalSprite;
        filledButton.target.spriteName = filledButton.normalSprite;

        if ( spDef.GetAttributeValue("attackCoolDown") != null )
        {
            // Invariant culture keeps decimal points parsing the same under every device locale; a
            // missing value falls back to 1.
            filledButton.FillDuration = float.Parse(spDef.AttributeMap["attackCoolDown"] as string, CultureInfo.InvariantCulture);
        }
        else
        {
            filledButton.FillDuration = 1;
        }
		
        // Starts full and unpressable; DisableButton(true) then greys it to 70% brightness.
        filledButton.fillTarget.fillAmount = 1;
        filledButton.AllowPress = false;
        DisableButton(true);
    }

    public void DisableButton(bool disable)
    {
        if (disable)
        {
            filledButton.target.color = new Color(0.7f, 0.7f, 0.7f);
        }
        else
        {
            filledButton.target.color = new Color(1.0f, 1.0f, 1.0f);

        }

        // Both branches reapply the on sprite, so disabling changes only the tint.
        ApplySpriteToButton(buttonOnImageName);
    }

    public void LockButton()
    {
        filledButton.fillTarget.fillAmount = 0;
        // The sprite is swapped before the object is deactivated; UnLockButton restores tint and
        // activity but not the sprite, which comes back only through SetupButton or DisableButton.
        ApplySpriteToButton("icon_lock");
        filledButton.enabled = false;
        gameObject.active = false;
        if (bg != null)
        {
            filledButton.target.color = new Color(1.0f, 1.0f, 1.0f);
            bg.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void UnLockButton()
    {
        filledButton.enabled = true;
        gameObject.active = true;
        if (bg != null)
        {
            filledButton.target.color = new Color(1.0f, 1.0f, 1.0f);
            bg.color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    protected void HideIcon()
    {
        filledButton.enabled = false;
        filledButton.target.enabled = false;
        filledButton.fillTarget.enabled = false;
    }

    public void PlayDebuffEffect(bool trigger)
    {
        debuffIcon.enabled = trigger;
        // Reset comes before the enable so each trigger plays the fade from its start, while false
        // leaves the tween off and the icon hidden.
        debuffTweenAlpha.Reset();
        debuffTweenAlpha.enabled = trigger;
    }

    private void ApplySpriteToButton(string spriteName)
    {
        filledButton.normalSprite = spriteName;
        filledButton.hoverSprite = filledButton.normalSprite;
        filledButton.disabledSprite = filledButton.normalSprite;
        filledButton.pressedSprite = filledButton.normalSprite;
        filledButton.target.spriteName = filledButton.normalSprite;
    }

    public void OnClick()
    {
        TriggerSkill();
    }

    #region IComparable<SkillButton> Members

    public int CompareTo(SkillButton other)
    {
        // Ascending buttonIndex, so sorting a list puts index 0 first.
        return buttonIndex.CompareTo(other.buttonIndex);
    }

    #endregion

    public void TriggerSkill()
    {
        if (heroControl != null)
        {
            // On success the button's fill duration becomes the hero's cooldown timer for this
            // skill, and the activation handler is told the skill index.
            bool success = heroControl.PressedSkillButton(spIndex);
            if (success)
            {
                filledButton.FillDuration = heroControl.SpCoolDownTimer[spIndex];
                if (skillActivedHandler != null)
                {
                    skillActivedHandler(spIndex);
                }
            }
            else if (heroControl.SpCoolDownTimer[spIndex] <= 0)
            {
                filledButton.TriggerButton(false);
            }
        }
    }
}
