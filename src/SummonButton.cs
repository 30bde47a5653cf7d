/*
 * Binds one summonable unit to a UIFilledButton in a cooldown group shared with its sibling
 * buttons. SetupButton loads the unit's icon, MP cost text and cooldown. SummonUnit asks
 * summonControl to summon and passes any resulting ally to summonHandler. Disabled, locked and
 * empty states change tint, fill and visibility, and the disabled and empty flags stop SummonUnit.
 * Glow and debuff tweens give feedback for readiness and debuffs, and many methods are virtual.
 */
using UnityEngine;

public class SummonButton : MonoBehaviour
{
    // callback
    public delegate void SummonHandler(GameObject ally);
    public SummonHandler summonHandler = null;

    /// <summary>
    /// -1 marks no unit assigned; LockButton and EmptyButton reset it to this value.
    /// </summary>
    public int summonIndex = -1;
    public int coolDownTimerIndex;
    public float coolDownTime;

	protected string buttonOnImageName = string.Empty;
	protected string buttonOffImageName = string.Empty;

    public HutongGames.PlayMaker.Actions.SummonControl summonControl = null;

    private bool disabled = false;
    /// <summary>
    /// Private and set only by EmptyButton, so an emptied button stays empty for its lifetime.
    /// </summary>
    private bool isEmpty = false;

    protected UIFilledButton filledButton;

    [SerializeField]
    protected UISysFontLabel mpLabel;
    [SerializeField]
    protected UISprite summonBG = null;
    [SerializeField]
    protected UISprite debuffIcon = null;
    [SerializeField]
    protected TweenAlpha debuffTweenAlpha = null;
    [SerializeField]
    protected UISlicedSprite glowBG = null;
    [SerializeField]
    protected TweenAlpha glowTweenAlpha = null;

    protected string originalText;

    #region Properties
    public int SummonIndex
    {
        get { return summonIndex; }
        set { summonIndex = value; }
    }

    public UIFilledButton FilledButton
    {
        get { return filledButton; }
        set { filledButton = value; }
    }
    
    public bool Disabled
    {
        get { return disabled; }
        set { disabled = value; }
    }
    #endregion

    public virtual void Awake()
    {
        filledButton = GetComponent<UIFilledButton>();

        filledButton.CoolDownGroup = new System.Collections.Generic.List<UIFilledButton>(transform.parent.GetComponentsInChildren<UIFilledButton>());

        if (filledButton.Label == null)
        {
            // Falls back to the first UILabel found on this object or its children when none is
            // assigned.
            filledButton.Label = GetComponentInChildren<UILabel>();
        }

        filledButton.fillTarget.fillAmount = 0;        
    }

    public virtual void DisableButton(bool disable)
    {
        disabled = disable;
        if (disable)
        {
            filledButton.target.color = new Color(0.7f, 0.7f, 0.7f);
            summonBG.color = new Color(0.5f, 0.5f, 0.5f);
            // Disabled shows the fill at 1 with filling stopped; enabling clears it to 0 but does
            // not restart filling.
            filledButton.fillTarget.fillAmount = 1;
            filledButton.filling = false;
        }
        else
        {
            filledButton.target.color = new Color(1.0f, 1.0f, 1.0f);
            summonBG.color = new Color(1.0f, 1.0f, 1.0f);
            filledButton.fillTarget.fillAmount = 0;
        }

        filledButton.normalSprite = buttonOnImageName;
        filledButton.hoverSprite = buttonOnImageName;
        filledButton.target.spriteName = filledButton.normalSprite;
        // Disable and enable both reapply the on sprite and resize it pixel perfect, so only tint
        // and fill differ.
        filledButton.target.MakePixelPerfect();
    }

    public void PlayReadyEffect(bool trigger)
    {
        // Without a glow tween the call does nothing; otherwise true fades the glow in from 0 to 1
        // and false fades it out.
        if (glowTweenAlpha == null)
            return;
        glowTweenAlpha.Reset();
        if (trigger)
        {
            glowTweenAlpha.from = 0.0f;
            glowTweenAlpha.to = 1.0f;
        }
        else
        {
            glowTweenAlpha.from = 1.0f;
            glowTweenAlpha.to = 0.0f;
        }
        glowTweenAlpha.enabled = true;
    }

    public void EndReadyEffect()
    {
    }

    public void PlayDebuffEffect(bool trigger)
    {
        debuffIcon.enabled = trigger;
        debuffTweenAlpha.Reset();
        debuffTweenAlpha.enabled = trigger;
    }

    public virtual void LockButton()
    {
        summonIndex = -1;
        ApplySpriteToButton("icon_lock");
        summonBG.color = new Color(0.5f, 0.5f, 0.5f);
        mpLabel.enabled = false;
        gameObject.active = false;
    }

    public virtual void EmptyButton()
    {
        summonIndex = -1;
        HideIcon();
        isEmpty = true;
    }

    public virtual void SetupButton(Definition unitDef)
    {		
		if(unitDef.GetAttributeValue("icon") != null)
		{
            buttonOnImageName = unitDef.GetAttributeValue("icon");
            // Without an icon attribute the previous sprite names stay, empty on first setup.
            buttonOffImageName = unitDef.GetAttributeValue("icon") + "_off";
		}

        ApplySpriteToButton(buttonOnImageName);
        // The MP cost is shown as the raw attribute text; coolDownTime is parsed with the current
        // culture, unlike the invariant parse in SkillButton.
        mpLabel.Text = unitDef.GetAttributeValue("requireMP");
        coolDownTime = float.Parse(unitDef.GetAttributeValue("coolDownTime"));
    }

    protected void HideIcon()
    {
        filledButton.enabled = false;
        filledButton.target.enabled = false;
        filledButton.fillTarget.enabled = false;
        mpLabel.enabled = false;
    }

    private void ApplySpriteToButton(string spriteName)
    {
        filledButton.normalSprite = spriteName;
        filledButton.hoverSprite = filledButton.normalSprite;
        filledButton.disabledSprite = filledButton.normalSprite;
        filledButton.pressedSprite = filledButton.normalSprite;
        filledButton.target.spriteName = filledButton.normalSprite;
        filledButton.target.MakePixelPerfect();
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnClick()
    {
        SummonUnit();
    }

    public GameObject SummonUnit()
    {
        // All four checks must pass; a disabled component, the disabled flag, an empty slot or a
        // missing summonControl returns null without summoning.
        if (enabled && !disabled && !isEmpty && summonControl != null)
        {
            GameObject ally = summonControl.PressedSummonButton(summonIndex, coolDownTimerIndex);
            // The handler hears only of an actual ally; the ally, or null, is returned either way.
            if (ally != null && summonHandler != null)
            {
                summonHandler(ally);
            }
            return ally;
        }

        return null;
    }
}
