/*
 * Binds one consumable item slot to a UIFilledButton that shares a cooldown group with its sibling
 * buttons. Awake reads the selected profile and builds the group, and SetupButton shows the item's
 * icon and owned quantity. OnClick asks itemControl to use the item, then restarts the whole
 * group's fill with the item cooldown and refreshes the count. Slots with no items left are greyed
 * and dropped from the group, while demo slots show a quantity of one and never consume.
 */
using UnityEngine;

public class SlotItemButton : MonoBehaviour, System.IComparable<SlotItemButton>
{
    // callback
    public delegate void SlotItemHandler(string itemKey);
    public SlotItemHandler slotItemHandler = null;

    private string itemKey;
    private int itemKeyQty;
    
    private HutongGames.PlayMaker.Actions.ItemControl itemControl = null;
    public int buttonIndex = 0;
    private UserProfile userProfile;
    
    protected UIFilledButton filledButton;

    private string buttonOnImageName;
    public UISysFontLabel qtyLabel;

    protected string originalText;
	
	public bool demoItem;

    #region Properties
    public string ItemKey
    {
        get { return itemKey; }
        set { itemKey = value; }
    }

    public UIFilledButton FilledButton
    {
        get { return filledButton; }
        set { filledButton = value; }
    }

    public HutongGames.PlayMaker.Actions.ItemControl ItemControl
    {
        get { return itemControl; }
        set { itemControl = value; }
    }
    #endregion

    public void Awake()
    {
        userProfile = Manager.UserProfileManager.GetSelectedProfile();        
        filledButton = GetComponent<UIFilledButton>();
        // The group is every UIFilledButton under the parent, this one included.
        filledButton.CoolDownGroup = new System.Collections.Generic.List<UIFilledButton>(transform.parent.GetComponentsInChildren<UIFilledButton>());
        qtyLabel.Text = string.Empty;
        filledButton.fillTarget.fillAmount = 0;
    }

    public void Update()
    {
    }

    public void LockButton()
    {
        qtyLabel.Text = "0";
        filledButton.normalSprite = "icon_lock";
        filledButton.hoverSprite = filledButton.normalSprite;
        filledButton.pressedSprite = filledButton.normalSprite;
        filledButton.disabledSprite = filledButton.normalSprite;
        filledButton.target.spriteName = filledButton.normalSprite;
        
        filledButton.enabled = false;
        filledButton.RemoveButtonInCoolDownGroup(filledButton);
        gameObject.active = false;
    }
    public void SetupButton(Definition itemDef)
    {
        // Quantity is read by the definition's key from the profile's in-game item counts; demo
        // slots use a fixed 1.
        itemKey = itemDef.Key;
		
		if (demoItem)
		{
			itemKeyQty = 1;
		}
		else
		{
		     itemKeyQty = userProfile.InGameItemQty[itemKey];
		}
		
        qtyLabel.Text = itemKeyQty.ToString();

        if ( itemDef.GetAttributeValue("icon") != null )
        {
            // Without an icon attribute buttonOnImageName keeps its previous value, null on first
            // setup.
            buttonOnImageName = itemDef.GetAttributeValue("icon");
        }

        // With zero items, presses are refused, the icon dims to 70% and the slot leaves the
        // cooldown group.
        if (itemKeyQty == 0)
        {
            filledButton.AllowPress = false;
            filledButton.target.color = new Color(0.7f, 0.7f, 0.7f);
            filledButton.RemoveButtonInCoolDownGroup(filledButton);
        }
        else
        {
            filledButton.target.color = new Color(1.0f, 1.0f, 1.0f);
        }
        
		filledButton.normalSprite = buttonOnImageName;
		// Unlike the sprite states, the fill overlay also gets the item icon.
		filledButton.fillTarget.spriteName = filledButton.normalSprite;
        filledButton.hoverSprite = filledButton.normalSprite;
        filledButton.disabledSprite = filledButton.normalSprite;
        filledButton.pressedSprite = filledButton.normalSprite;
        filledButton.target.spriteName = filledButton.normalSprite;
        filledButton.target.MakePixelPerfect();
    }

    public void OnClick()
    {
        Debug.Log(name);
        // Only an enabled, non-demo slot with an itemControl uses the item; the handler below
        // still fires for every click, demo slots included.
        if (enabled && itemControl != null && !demoItem)
        {
                bool success = itemControl.PressedItemButton(itemKey);

                if (success)
                {
                    filledButton.TriggerGroupButton(true); // because it use group, need to set fill duration in group, or using TriggerButton, not TriggerGroupButton
                    filledButton.SetGroupFillDuration(itemControl.ItemCoolDown);

                    // The count is re-read from the profile rather than decremented here; e.g. a
                    // slot showing 1 shows 0 after use if the profile now holds 0, then greys and
                    // leaves the group.
                    itemKeyQty = userProfile.InGameItemQty[itemKey];
                    qtyLabel.Text = itemKeyQty.ToString();
                    if (itemKeyQty <= 0)
                    {
                        DisableButton(true);
                        filledButton.RemoveButtonInCoolDownGroup(filledButton);
                    }
                }
        }
        if (slotItemHandler != null)
        {
            slotItemHandler(itemKey);
        }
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
        // Only the normal and hover sprites are reset here; pressed and disabled keep whatever was
        // set last.
        filledButton.normalSprite = buttonOnImageName;
        filledButton.hoverSprite = buttonOnImageName;
        filledButton.target.spriteName = filledButton.normalSprite;
    }

    #region IComparable<SlotItemButton> Members

    public int CompareTo(SlotItemButton other)
    {
        return buttonIndex.CompareTo(other.buttonIndex);
    }

    #endregion
}
