/*
 * Drives one dungeon icon on a selection screen. setupIcon copies a definition's attributes into
 * fields and labels. ChangeIcon then picks the sprites, glow, lock overlay and clickability from
 * the selection state and from whether the selected profile has unlocked this dungeon. A click
 * opens a popup for the dungeon's setting, and a confirm answer re-runs ChangeIcon as selected so
 * the icon shows the profile's current unlock state. setupIcon must run before ChangeIcon, since
 * dungeonID and both sprite names come from it.
 */
using System;
using UnityEngine;

public class DungeonIcon : MonoBehaviour
{
    public UISprite iconImage;
    public UISprite glowImage;
    public UISprite lockImage;
    public UILabel nameLabel;

    private BuyUnit buyUnit;
    private int unlockPrice;
    private UserProfileManager userProfileMgr;
    private string iconOnSpriteName = string.Empty;
    private string iconOffSpriteName = string.Empty;
    private int dungeonID = 1;
    private bool comingSoon = false;

    private void Start()
    {
        userProfileMgr = Manager.UserProfileManager;
    }

    public void setupIcon(Definition def, int dIndex)
    {
        // ComingSoon is parsed only when its map entry is non-null; otherwise comingSoon keeps its
        // last value, false at first.
        if(def.AttributeMap["ComingSoon"] != null)
            comingSoon= bool.Parse(def.GetAttributeValue("ComingSoon"));

        buyUnit = (BuyUnit) Enum.Parse(typeof(BuyUnit), def.GetAttributeValue("buyUnit"));
        unlockPrice = int.Parse(def.GetAttributeValue("unlockPrice"));
        nameLabel.text = Localization.instance.Get(def.GetAttributeValue("DisplayName"));
        iconOnSpriteName = def.GetAttributeValue("icon_on");
        iconOffSpriteName = def.GetAttributeValue("icon_off");
        iconImage.spriteName = iconOnSpriteName;
        dungeonID = def.Id;

        userProfileMgr = Manager.UserProfileManager;
    }

    public void ChangeIcon(bool isSelected, bool isFutureDungeon)
    {
        UIImageButton imageButton = GetComponent<UIImageButton>();
        // Unlock state is read fresh from the selected profile on every call, so ChangeIcon also
        // serves as a refresh after a purchase.
        bool locked = !Manager.UserProfileManager.GetSelectedProfile().IsDungeonUnlocked(dungeonID);
        
        if (comingSoon)
        {
            glowImage.enabled = false;
            collider.enabled = false;
            lockImage.enabled = false;
            imageButton.enabled = false;
            iconImage.spriteName = iconOnSpriteName;
            return;
        }

        if (isSelected)
        {
            glowImage.enabled = true;
            // Only a selected icon that is still locked takes clicks; e.g. selected and unlocked
            // leaves collider and button off and shows the on sprite.
            collider.enabled = locked;
            imageButton.enabled = locked;
            lockImage.enabled = locked;
            if (locked)
            {
                imageButton.normalSprite = iconOffSpriteName;
                imageButton.hoverSprite = iconOnSpriteName;
                imageButton.pressedSprite = iconOnSpriteName;
                iconImage.spriteName = iconOffSpriteName;
            }
            else
            {
                iconImage.spriteName = iconOnSpriteName;
            }
        }
        else
        {
            // Unselected icons show the lock for future dungeons even when the profile reports
            // them unlocked.
            lockImage.enabled = locked || isFutureDungeon ;
            glowImage.enabled = false;
            collider.enabled = false;
            imageButton.enabled = false;
            iconImage.spriteName = iconOffSpriteName;
        }
    }

    public void OnClick()
    {
        string key = 9.ToString();
        Definition dungeonSetting = Manager.DungeonConfig.getDungeonSetting(dungeonID);
        dungeonSetting.Key = key;
        Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(ConfirmBuy), dungeonSetting);
    }

    public void ConfirmBuy(PopupResponse response)
    {
        if (response == PopupResponse.Confirm)
        {
            ChangeIcon(true, false);
        }
    }
}
