/*
 * Turns the selected profile's activated items into Item components on a shared "ActivitedItem"
 * object and routes game events to them. Awake adds a component for each BeforeGame item, lowers
 * its stored quantity and saves, then RefreshItemDict groups every Item component by its
 * "eventTime" attribute; ItemEventListener later calls TriggerEffect on the group matching an
 * event. Slot items are used separately through UseSlotItem, which spends from the profile's
 * in-game quantity dictionary, and TriggerItemEffect, which fires an item without touching any
 * quantity. In tutorial mode a single buff key is preset and no event groups are built.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{
    private ItemConfiguration itemConfig;
    private Dictionary<GameEventType, List<Item>> activatedItemDict;
    private Dictionary<string, int> slotItemQty;
    private GameObject itemParentObject;
    private int collectedCoin;
    private UserProfile userProfile;
    private List<string> activatedBuffKeys;
    private bool tutorialMode;

    public int CollectedCoin
    {
        get { return collectedCoin; }
        set { collectedCoin = value; }
    }

    public List<string> ActivatedBuffKeys
    {
        get { return activatedBuffKeys; }
    }

    // Use this for initialization
    void Awake()
    {
        tutorialMode = Manager.UserProfileManager.ActiveTutorial;
        itemConfig = Manager.ItemConfig;
        collectedCoin = 0;
        userProfile = Manager.UserProfileManager.GetSelectedProfile();
        activatedBuffKeys = new List<string>();

        if (tutorialMode)
        {
            // RefreshItemDict returns early in tutorial mode and adds no keys, so this fixed key
            // is the only buff reported there.
            activatedBuffKeys.Add("BI01");
        }

        // An "ActivitedItem" object already in the scene is reused; otherwise one is created as a
        // child of this manager so the item components have a host.
        if (itemParentObject == null)
        {
            itemParentObject = GameObject.Find("ActivitedItem");

            if (itemParentObject == null)
            {
                itemParentObject = new GameObject("ActivitedItem");
                itemParentObject.transform.parent = this.transform;
            }
        }

        slotItemQty = userProfile.InGameItemQty;

        // Any exception, such as an unknown itemType value for Enum.Parse, ends the loop and skips
        // SaveBeforeGameItemQty, while items handled before it stay added and decremented in
        // memory.
        try
        {
            List<string> activatedItemKeys = userProfile.ActivatedItem;

            for (int i = 0; i < activatedItemKeys.Count; i++)
            {
                Definition itemDef = itemConfig.GetDefinitionByInternalKey(activatedItemKeys[i]);
                string itemTypeName = itemDef.GetAttributeValue("itemType");
                ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), itemTypeName);

                if (itemType == ItemType.BeforeGame)
                {
                    string itemClassName = string.Empty;
                    if (itemDef.AttributeMap.ContainsKey("itemClass"))
                    {
                        itemClassName = (string)itemDef.AttributeMap["itemClass"];
                    }
                    
                    // Type.GetType resolves the class name from the definition's "itemClass"
                    // attribute, so the attribute must name an Item subclass.
                    Item item = (Item) itemParentObject.AddComponent(System.Type.GetType(itemClassName));
                    item.ItemDef = itemDef;
					userProfile.BeforeGameItemQty[itemDef.Key] --;
                }
            }

			userProfile.SaveBeforeGameItemQty();

        }
        catch (Exception ex)
        {
            Debug.LogWarning("** EXCEPTION " + ex.Message);
        }

        RefreshItemDict();
    }

    /// <summary>
    /// Convert group of all activated item to a dictionary which key is the hook event
    /// </summary>
    public void RefreshItemDict()
    {
        // Rebuilt from scratch on each call, but activatedBuffKeys is not cleared, so repeated
        // calls add the same keys again.
        activatedItemDict = new Dictionary<GameEventType, List<Item>>();

        if (tutorialMode)
        {
            return;
        }

        // Collects every Item component on the host, including those added by UseSlotItem or
        // TriggerItemEffect that are still attached, not just the BeforeGame ones from Awake.
        Item[] activatedItems = itemParentObject.GetComponents<Item>();

        for (int i = 0; i < activatedItems.Length; i++)
        {
            // Enum.Parse throws on a missing or unknown "eventTime" value, and nothing here
            // catches it, so the remaining items are left ungrouped.
            GameEventType gameEventType = (GameEventType)Enum.Parse(typeof(GameEventType), activatedItems[i].ItemDef.GetAttributeValue("eventTime"));

            List<Item> itemList = null;
            if (!activatedItemDict.TryGetValue(gameEventType, out itemList))
            {
                itemList = new List<Item>();
                itemList.Add(activatedItems[i]);
                activatedItemDict.Add(gameEventType, itemList);
            }
            else
            {
                itemList.Add(activatedItems[i]);
                activatedItemDict[gameEventType] = itemList;
            }

            activatedBuffKeys.Add(activatedItems[i].ItemDef.Key);
            // List.Remove drops only the first matching key and does nothing if the key is absent.
            userProfile.ActivatedItem.Remove(activatedItems[i].ItemDef.Key);
        }
    }

    /// <summary>
    /// Handle when Item event happened
    /// </summary>
    /// <param name="eventType">Event type.</param>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    public void ItemEventListener(GameEventType eventType, object sender, Hashtable args)
    {
        // An exception from one item's TriggerEffect stops the rest of that event's items and is
        // only logged.
        try
        {
            List<Item> itemsOfEventTime = null;
            if (activatedItemDict.TryGetValue(eventType, out itemsOfEventTime))
            {
                foreach (Item item in itemsOfEventTime)
                {
                    item.TriggerEffect(eventType, args);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("** EXCEPTION " + ex.Message + ", eventType : " + eventType);
        }
    }

    /// <summary>
    /// Uses an in-game slot item.
    /// </summary>
    /// <returns><c>true</c>, if slot item was used, <c>false</c> otherwise.</returns>
    /// <param name="key">Item key.</param>
    public bool UseSlotItem(string key)
    {
        return UseSlotItem(key, new Hashtable());
    }

    public bool UseSlotItem(string key, Hashtable hashTable)
    {
        Definition itemDef = itemConfig.GetDefinitionByInternalKey(key);

        // A quantity of 0 refuses the use and 1 allows it; a key absent from the dictionary makes
        // the indexer throw.
        if (slotItemQty[itemDef.Key] - 1 < 0)
        {
            return false;
        }

        string itemClassName = string.Empty;

        if (itemDef.AttributeMap.ContainsKey("itemClass"))
        {
            itemClassName = (string)itemDef.AttributeMap["itemClass"];
        }

        // A component is added on every press and removed again when TriggerEffect fails; stock is
        // decremented only on success.
        Item item = (Item)itemParentObject.AddComponent(System.Type.GetType(itemClassName));
        item.ItemDef = itemDef;

        if (item.TriggerEffect(GameEventType.PlayerPressItem, hashTable))
        {
            slotItemQty[itemDef.Key]--;
            return true;
        }
        item.DestroyItem();
        return false;
    }

    public bool TriggerItemEffect(string key)
    {
        Debug.Log("TriggerItemEffect:" + key);
        Definition itemDef = itemConfig.GetDefinitionByInternalKey(key);
        // The key must contain an underscore, or the index 1 access throws; the second segment,
        // e.g. "B" from "A_B", is the class name used when the definition has no "itemClass".
        string[] target = key.Split('_');
        string itemClassName = target[1];

        if (itemDef.AttributeMap.ContainsKey("itemClass"))
        {
            itemClassName = (string)itemDef.AttributeMap["itemClass"];
        }

        Item item = (Item)itemParentObject.AddComponent(System.Type.GetType(itemClassName));
        item.ItemDef = itemDef;

        // Unlike UseSlotItem, no quantity changes here, and the component stays attached even when
        // TriggerEffect returns false.
        if (item.TriggerEffect(GameEventType.PlayerPressItem, new Hashtable()))
        {
            return true;
        }
        return false;
    }
}
