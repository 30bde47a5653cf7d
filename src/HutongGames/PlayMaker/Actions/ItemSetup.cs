/*
 * Fills the item slot buttons once, on state entry, from the selected profile's first slot item
 * list. After sorting, button i is set up with the definition of the i-th key. With two keys and
 * four buttons, buttons 0 and 1 get items and buttons 2 and 3 are locked.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("Setup Item UI")]
    public class ItemSetup : FsmStateAction
    {
        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            UserProfileManager userProfileMgr = Manager.UserProfileManager;

            ItemConfiguration itemConfig = Manager.ItemConfig;

            SlotItemButton[] itemButtons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();

            Array.Sort(itemButtons);

            UserProfile userProfile = userProfileMgr.GetSelectedProfile();
            GamePlayMode gpm = userProfile.GameMode;

            // Only the first list in SlotItemKey is used.
            List< String > selectedItem = userProfile.SlotItemKey[0];

            Array.Sort(itemButtons);
            for (int i = 0; i < itemButtons.Length; i++)
            {
                if (selectedItem.Count > i)
                {
                    Definition itemDef = itemConfig.GetDefinitionByInternalKey(selectedItem[i]);

                    itemButtons[i].SetupButton(itemDef);
                }
                else
                {
                    itemButtons[i].LockButton();
                }

            }

            Debug.Log("Finish load ItemSetup ");
        }
    }
}
