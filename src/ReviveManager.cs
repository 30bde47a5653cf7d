/*
 * Runs the revive offer for a Character passed to StartReviveProcess: it pauses the game and shows
 * a popup whose callback depends on whether the player already owns a revive potion. Without a
 * potion, PurchaseResponse buys one and, on success, passes to ReviveResponse, which spends a
 * potion and calls AddInvincibleBuff to restore health, grant invincibility, push enemies back and
 * resume play. isReviving blocks a second offer while one is open. Once the player declines,
 * isSkipRevive makes every later call fail the revive at once.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker.Actions;

public class ReviveManager : MonoBehaviour
{
    LevelManager levelManager; 
    UnitManager unitManager;
    DropItemsManager dropItemManager;
    UserProfile userProfile;
    HeroControl heroControl;

    // Upgrade Item Key
    string reviveItemKey = "RI01";
    // Revive Target's Name
    string reviveTargetName;
    // Is Reviving ?
    bool isReviving = false;
    /// <summary>
    /// Set when the player declines a revive or a purchase; nothing here clears it, so every later
    /// StartReviveProcess call fails the revive without a popup.
    /// </summary>
    bool isSkipRevive = false;
    /// <summary>
    /// Set by StartReviveProcess and read after the popup closes by both response handlers and
    /// AddInvincibleBuff.
    /// </summary>
    public Character targetUnit;

    // Use this for initialization
    void Start()
    {
        levelManager = GetComponent<LevelManager>();
        unitManager = GetComponent<UnitManager>();
        dropItemManager = GetComponent<DropItemsManager>();
        userProfile = Manager.UserProfileManager.GetSelectedProfile();
    }

    public void StartReviveProcess(object sender)
    {
        Debug.Log("StartReviveProcess");

        // if i'm not reviving
        if (isReviving) return;

        // Anything that is not a Character is ignored; the is test alone already rejects null.
        if (!(sender is Character) || sender == null) return;
        targetUnit = (Character)sender;
        // A skipped revive fails before isReviving is set, so there is no popup and no pause.
        if (isSkipRevive)
        {
            targetUnit.ProcessRevive(false);
            return;
        }

        // Stays true until a response handler or the not-enough-gems path clears it, and calls
        // made in the meantime return early.
        isReviving = true;

        // Get Revice Potion Price
        int potionPrice = 5;
        // The price is 5 gems unless the revive item's definition has an upgradePrice attribute,
        // which is then parsed as an integer.
        Definition itemDef = Manager.ItemConfig.GetDefinitionByInternalKey(reviveItemKey);
        if (itemDef.AttributeMap["upgradePrice"] != null)
        {
            potionPrice = int.Parse(itemDef.GetAttributeValue("upgradePrice"));
        }

        // How many Revive Potion Quantity I have      
        int potionQuantity = 0;
        if (userProfile.InGameItemQty.ContainsKey(reviveItemKey))
        {
            potionQuantity = userProfile.InGameItemQty[reviveItemKey];
        }

        // Check do i have enough Gems
        if (userProfile.Gems < potionPrice && potionQuantity <= 0)
        {
            // Only a player who owns no potion needs the gems to buy one; without them there is
            // no popup.
            targetUnit.ProcessRevive(false);
            isReviving = false;
            return;
        }

        // Create Message
        reviveTargetName = targetUnit.SummonName;

        Hashtable attributeMap = new Hashtable();
        Localization localization = Localization.instance;

        // A target that is the summoned hero gets a title naming the hero through its localized
        // definition name; any other target gets the portal title.
        if (targetUnit == unitManager.SummonedHero)
        {
            Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(unitManager.SummonedHero.HeroKey);
            attributeMap.Add("Title", string.Format(localization.Get("txt_ReviveHero"), localization.Get(heroDef.GetAttributeValue("name"))));
        }

        else
        {
            attributeMap.Add("Title", localization.Get("txt_RevivePortal"));
        }

        attributeMap.Add("revivePotionQty", potionQuantity.ToString());

        // With potions the message shows how many are owned; without potions it shows the gem
        // price, such as the default 5.
        if (potionQuantity > 0)
        {
            attributeMap.Add("Message", string.Format(localization.Get("txt_ReviveMsg"), potionQuantity));
        }
        else
        {
            attributeMap.Add("Message", string.Format (localization.Get("txt_ReviveNoItemMsg"), potionPrice));
        }

        int pickedCoin = dropItemManager.CollectedCoins;
        // The coin count is added only when positive, but the gem count is added even at zero.
        if (pickedCoin > 0) attributeMap.Add("PickedCoinNum", pickedCoin.ToString());

        int pickedGem = dropItemManager.CollectedGems;
        if (pickedGem >= 0) attributeMap.Add ("PickedGemNum", pickedGem.ToString ());

        attributeMap.Add("CountDownSecond", "10");

        string popkey = ((int)PopupType.Revive).ToString();
        Definition popupDef = new Definition(popkey);
        popupDef.AttributeMap = attributeMap;


        // When press continue, will go to ReviveResponse

        if (potionQuantity > 0)
        {
            // Owners of a potion go straight to ReviveResponse; everyone else goes to
            // PurchaseResponse, which must buy one first.
            Manager.PopupManager.ShowPopup(ReviveResponse, popupDef);
        }
        else
        {
            Manager.PopupManager.ShowPopup(PurchaseResponse, popupDef);
        }

        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);

        // Pause in Game
        if (!this.levelManager.isGamePaused()) levelManager.PauseInGame();
    }

    /// <summary>
    /// On Confirm, a successful PurchaseItem is chained into ReviveResponse as a Confirm, so the
    /// bought potion is spent there. A failed purchase fails the revive but leaves isSkipRevive
    /// unset, so a later call still shows the popup.
    /// </summary>
    private void PurchaseResponse(PopupResponse response)
    {
        Hashtable atts = new Hashtable();

        switch (response)
        {
            case PopupResponse.Confirm:
                if (Manager.UpgradeManager.PurchaseItem(reviveItemKey))
                {
                    ReviveResponse(PopupResponse.Confirm);
                }
                else
                {
                    if (targetUnit != null)
                    {
                        targetUnit.ProcessRevive(false);
                    }

                    atts.Clear();
                    atts.Add("Choice", "Yes");
                    M3Wrapper.LogEventParams("[PVE] Purchase Revive Potion", atts);

                    isReviving = false;

                    // PauseInGame is called here only while the game is paused, the reverse of the
                    // guard in StartReviveProcess, which lifts the pause set there.
                    if (levelManager.isGamePaused()) levelManager.PauseInGame();
                }
                break;
            
            // Closing, cancelling and letting the countdown run out all count as declining.
            case PopupResponse.Close:
            case PopupResponse.Cancel:
            case PopupResponse.Timesup:
                isSkipRevive = true;

                if (targetUnit != null)
                {
                    targetUnit.ProcessRevive(false);
                }

                atts.Clear();
                atts.Add("Choice", "NO");
                M3Wrapper.LogEventParams ("[PVE] Purchase Revive Potion", atts);

                isReviving = false;

                if (levelManager.isGamePaused()) levelManager.PauseInGame();

                break;
        }
    }

    /// <summary>
    /// Handles the popup for potion owners and the Confirm chained from a successful purchase.
    /// Confirm removes one potion and saves the count before AddInvincibleBuff revives the target
    /// and resumes play. Declining sets isSkipRevive and fails the revive.
    /// </summary>
    private void ReviveResponse(PopupResponse response)
    {
        Hashtable atts = new Hashtable();

        switch (response)
        {
            case PopupResponse.Confirm:
                // Use Potion

                isReviving = false;

                // Check Object Cannot Revive
                if (targetUnit == null)
                {
                    // Pop Window 
                    if (levelManager.isGamePaused()) levelManager.PauseInGame();

                    // Hide HP Bar
                    if (targetUnit != null) targetUnit.ProcessRevive(false);
                }

                else
                {
                    // Reduce Potion Count
                    userProfile.InGameItemQty[reviveItemKey]--;
                    userProfile.SaveInGameQty();

                    AddInvincibleBuff();
                                      

                    atts.Clear();
                    atts.Add("Choice", "YES");
                    atts.Add("ReviveInStage", Manager.UserProfileManager.GetSelectedProfile().LevelProgress);
                    M3Wrapper.LogEventParams ("[PVE] Use Revive Potion", atts);
                }          

                break;

            case PopupResponse.Close:
            case PopupResponse.Cancel:
            case PopupResponse.Timesup:
                isReviving = false;

                if (targetUnit == null)
                {
                    // Pop Window 
                    if (levelManager.isGamePaused()) levelManager.PauseInGame();

                    // Hide HP Bar
                    if (targetUnit != null) targetUnit.ProcessRevive(false);
                }

                else
                {
                    isSkipRevive = true;
                    // Hide Hp Bar
                    if (targetUnit != null) targetUnit.ProcessRevive(false);                  
                        
                    atts.Clear();
                    atts.Add("Choice", "NO");
                    M3Wrapper.LogEventParams("[PVE] Use Revive Potion", atts);                  

                    // Pop Window 
                    if (levelManager.isGamePaused()) levelManager.PauseInGame();
                }
                break;
        }
    }

    /// <summary>
    /// The invincibility length is read from the affectedDuration attribute of the "CI03" item
    /// definition. One BuffData, with an Armor value of 100000 and the Invulnerable effect, is
    /// built and handed to both the summoned hero and the home portal. The target's HP is refilled
    /// first.
    /// </summary>
    private void AddInvincibleBuff()
    {
        // Add Invincible Buff and Pop to Battle
        // Revive the Hero and Add Buff

        //Read Revive Item Info: affectedDuration
        float invincibleSecond = float.Parse(Manager.ItemConfig.GetDefinitionByInternalKey("CI03").GetAttributeValue("affectedDuration"));

        // Add Invincible Buff Definition
        BuffData buffData = new BuffData();
        buffData.id = "Armor";
        buffData.value = 100000;
        buffData.visualEffectName = "Invulnerable";
        buffData.length = invincibleSecond;

        // Restore Target HP
        targetUnit.Hp = targetUnit.MaxHp;

        // Check Object is or not is Hero, Hero will get invincible buff
        Hero hero = unitManager.SummonedHero;

        if (hero != null)
        {
            // A unit that already has an InvincibleBuff gets no second one, and its HP is not
            // refilled in this block.
            if (hero.GetComponent<InvincibleBuff>() == null)
            {
                InvincibleBuff invincibleBuff = hero.gameObject.AddComponent<InvincibleBuff>();
                invincibleBuff.AddBuff(buffData);
                hero.Hp = hero.MaxHp;
            }
        }

        // Check Object is or not is Portal, Portal will get invincible Buff
        Character portal = unitManager.HomePortal;

        if (portal != null)
        {
            if (portal.GetComponent<InvincibleBuff>() == null)
            {
                InvincibleBuff invincibleBuff = portal.gameObject.AddComponent<InvincibleBuff>();
                invincibleBuff.AddBuff(buffData);
                portal.Hp = portal.MaxHp;
            }
        }

        // Push back enemies 

        foreach (Character enemy in unitManager.UnitCounter.EnemySpawnList.Values)
        {
            // Dead enemies and enemies of type Misc are not pushed back.
            if (enemy.IsDead) continue;
            if (enemy.UnitType != UnitType.Misc) enemy.DoRepulse(0f, 2.2f);
        }

        // Active Battle
        if (targetUnit != null) targetUnit.ProcessRevive(true);
        if (levelManager.isGamePaused()) levelManager.PauseInGame();
        // The HeroControl action is found in the PlayMaker FSM's active state and cached. When
        // several actions match, the last one wins. When none match, the search runs again on the
        // next revive.
        if (heroControl == null)
        {
            PlayMakerFSM playMakerFSM = GetComponent<PlayMakerFSM>();
            for (int i = 0; i < playMakerFSM.Fsm.ActiveState.Actions.Length; i++)
            {
                if (playMakerFSM.Fsm.ActiveState.Actions[i] is HeroControl)
                {
                    heroControl = (HeroControl)playMakerFSM.Fsm.ActiveState.Actions[i];
                }
            }
        }
        if (heroControl!=null) heroControl.ResetSkillCoolDown();
    }
}
