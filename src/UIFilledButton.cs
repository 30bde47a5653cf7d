/*
 * Sprite state follows NGUI's OnHover and OnPress messages, while the cooldown lives in
 * fillTarget.fillAmount, which Update drains from 1 to 0 over fillDuration seconds. While filling
 * is true, hover and press are ignored. Releasing the button starts its own cooldown and, through
 * TriggerButton, the cooldown of each member of coolDownGroup. The group-wide setters apply one
 * duration or one trigger state to all members.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button that swaps sprites on hover and press, and after a click shows a cooldown fill
/// during which it cannot be pressed. The cooldown can be shared with a group of buttons.
/// </summary>

[AddComponentMenu("NGUI/UI/Filled Image Button")]
[ExecuteInEditMode]
public class UIFilledButton : MonoBehaviour
{
	public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string disabledSprite;
    public string pressedSprite;

    UILabel label;
    public UIFilledSprite fillTarget;
    float fillDuration = 0;
    public bool filling = false;
    /// <summary>
    /// Members are started together on release; RemoveButtonInCoolDownGroup also takes the target
    /// out of each other member's own list.
    /// </summary>
    List<UIFilledButton> coolDownGroup;
    /// <summary>
    /// When false, OnPress ignores input even with no cooldown running.
    /// </summary>
    public bool allowPress = true;

    public float FillDuration
    {
        set { fillDuration = value; }
        get { return fillDuration; }
    }

    public UILabel Label
    {
        set { label = value; }
        get { return label; }
    }

    public List<UIFilledButton> CoolDownGroup
    {
        set { coolDownGroup = value; }
        get { return coolDownGroup; }
    }

    public bool AllowPress
    {
        set { allowPress = value; }
        get { return allowPress; }
    }

    public void RemoveButtonInCoolDownGroup(UIFilledButton removeTarget)
    {
        // The target is removed from each other member's list inside the loop, and from this
        // button's list only after the foreach ends, since removing from coolDownGroup while
        // enumerating it would throw.
        foreach (UIFilledButton filledBtn in coolDownGroup)
        {
            if (filledBtn != removeTarget)
            {
                filledBtn.coolDownGroup.Remove(removeTarget);
            }
        }
        coolDownGroup.Remove(removeTarget);
    }

    void Awake() 
	{
		// Missing references are found among the children, so the button works with just a child
		// sprite and a child filled sprite in place.
		if (target == null)
            target = GetComponentInChildren<UISprite>();
        if (fillTarget == null)
            fillTarget = GetComponentInChildren<UIFilledSprite>();

        filling = false;

        if (label == null)
            label = GetComponentInChildren<UILabel>();
	}

	void OnHover (bool isOver)
	{
        // The disabled sprite must stay during cooldown, so hover changes are suppressed.
        if (filling == true)
            return;

		if (target != null)
		{
            target.spriteName = isOver ? hoverSprite : normalSprite;
            target.MakePixelPerfect();
		}
	}

    public void OnPress(bool pressed)
    {
        if (filling == true || allowPress == false)
            return;
        
        if (fillTarget != null)
        {

            // Only the release starts the cooldown; the press itself changes nothing.
            if (pressed == false)
            {
                    if (target != null)
                    {
                        target.spriteName = pressed ? pressedSprite : normalSprite;
                        target.MakePixelPerfect();
                    }
                filling = true;
                // A full fill marks the start of the cooldown, shown with the disabled sprite.
                fillTarget.fillAmount = 1;
                target.spriteName = disabledSprite;

                if (coolDownGroup != null)
                {
                    for (int i = 0; i < coolDownGroup.Count; ++i)
                    {
                        coolDownGroup[i].TriggerButton(true);
                    }
                }
            }
        }
    }
    void Update()
    {
        if (filling == true)
        {
            // Drains 1/fillDuration per second; e.g. with fillDuration 2 it drains 0.5 per second
            // and empties in about 2 seconds.
            fillTarget.fillAmount -= (Time.deltaTime / fillDuration);
            // Clamping to 0 keeps the value from going negative, so the equality test below can
            // end the cooldown.
            fillTarget.fillAmount = Mathf.Max(fillTarget.fillAmount, 0);
            if (fillTarget.fillAmount == 0)
            {
                filling = false;
                target.spriteName = normalSprite;
            }
        }
    }

    public void TriggerButton(bool trigger)
    {
        // true starts a full cooldown; false ends it at once and restores the normal sprite.
        if (trigger == true)
        {
            filling = true;
            fillTarget.fillAmount = 1;
            target.spriteName = disabledSprite;
        }
        else
        {
            filling = false;
            fillTarget.fillAmount = 0;
            target.spriteName = normalSprite;
        }
    }

    /// <summary>
    /// Sets the duration only on group members, so this button changes only if it is listed in its
    /// own group.
    /// </summary>
    public void SetGroupFillDuration(float fillDuration)
    {
        if (coolDownGroup != null)
        {
            for (int i = 0; i < coolDownGroup.Count; ++i)
            {
                coolDownGroup[i].FillDuration = fillDuration;
            }
        }
    }

    public void TriggerGroupButton(bool trigger)
    {
        if (coolDownGroup != null)
        {
            for (int i = 0; i < coolDownGroup.Count; ++i)
            {
                coolDownGroup[i].TriggerButton(trigger);
            }
        }
    }
}
