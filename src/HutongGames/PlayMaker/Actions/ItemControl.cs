/*
 * Gates the in-battle item slot buttons with one cooldown shared by all items. On entry it sorts
 * the SlotItemButtons under ItemControl, registers itself with them and blocks presses. Each fixed
 * update lowers the cooldown and re-enables a button only when it is not filling and its item can
 * be used. A successful use through ItemManager restarts the cooldown at three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Control a character.")]
	public class ItemControl : FsmStateAction
	{
		/// <summary>
		/// Item Manager
		/// </summary>
		[RequiredField]
		[Tooltip("Item Manager")]
		[CheckForComponent(typeof(ItemManager))]
		public FsmOwnerDefault itemMgrObject;
		
		private UserProfile  userProfile;

		private ItemManager itemManager;
		
		/// <summary>
		/// Shared by every slot, so using one item blocks all of them. For example, 3.0 seconds
		/// reaches 0 after 150 fixed steps of 0.02 s.
		/// </summary>
		private float itemCoolDown;
		
		private float itemCoolDownLimit;
		
		private SlotItemButton[] itemButtons;

		private bool waitingResponse = false;
		public float ItemCoolDown
		{
			get {return itemCoolDown;}
			set {itemCoolDown = value;}
		}

		public override void Reset ()
		{
			itemMgrObject = null;
			itemCoolDown = 0.0f;
		}

		
		public override void OnFixedUpdate ()
		{
			itemCoolDown = Math.Max(itemCoolDown - Time.deltaTime, 0);

			UpdateItemButton();
		}
		
		private void UpdateItemButton()
		{
			// The copy keeps the sorted order, so index i names the same button in buttonList and
			// itemButtons.
			List<SlotItemButton> buttonList = new List<SlotItemButton>(itemButtons); 
			for( int i = 0 ; i < buttonList.Count ; ++i)
			{
				if( ! ( buttonList[i].FilledButton.filling)
					&& ValidToUseItem(itemButtons[i].ItemKey)) 
				{ 
					buttonList[i].DisableButton(false);
				}else{
					buttonList[i].FilledButton.allowPress = false;
					buttonList[i].DisableButton(true);					
				}
			}
		}
		
		public override void OnEnter ()
		{

			GameObject go = Fsm.GetOwnerDefaultTarget(itemMgrObject);
			itemManager = go.GetComponent<ItemManager>();

			userProfile = Manager.UserProfileManager.GetSelectedProfile();

			itemCoolDownLimit = 3.0f;
			
			//setup item button
			itemButtons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
			Array.Sort (itemButtons);
			
			for (int i=0; i<itemButtons.Length; i++)
			{
				itemButtons[i].ItemControl = this;
                itemButtons[i].FilledButton.AllowPress=false;
			}


		}
		
		
		public override void OnExit ()
		{
			//reset item button
			for (int i=0; i<itemButtons.Length; i++)
			{
				itemButtons[i].ItemControl = null;
                itemButtons[i].FilledButton.AllowPress = false;
                itemButtons[i].FilledButton.TriggerButton(false);
			}

		}
		
		public bool ValidToUseItem(string itemKey)
		{
			// Needs both the cooldown at zero and a positive in-game quantity for this key; an
			// item with no stock stays disabled after the cooldown ends.
			if (itemCoolDown <= 0.0f && userProfile.InGameItemQty[itemKey] > 0)
			{
				return true;
			}
			
			return false;
		}
		
		public bool PressedItemButton(string itemKey)
		{
			if (ValidToUseItem(itemKey))
			{
                // Button presses tag the use with EventSender "Host"; the one-argument overload
                // passes an empty table instead.
                UseSlotItem(itemKey, Utils.Hash(ItemArgsKey.EventSender, "Host"));
                return true;
			}	 

			return false;
		}

		public bool UseSlotItem(string itemKey)
		{
			return UseSlotItem(itemKey, new Hashtable());
		}

		public bool UseSlotItem(string itemKey, Hashtable hashTable)
		{
			// The cooldown starts only when ItemManager reports the use succeeded; ItemManager
			// takes the item from the stock.
			if(itemManager.UseSlotItem(itemKey, hashTable))
			{
				itemCoolDown = itemCoolDownLimit;
				return true;
			}

			return false;
		}
	}
}
