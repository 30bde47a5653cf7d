/*
 * On entering its state, this PlayMaker action instantiates a copy of the tutorialManObj target
 * and initialises its TutorialManager. It then locks every item, skill and summon button found
 * under the ItemControl, SkillControl, AutoHeroControl and SummonControl objects. Finally, it sets
 * the MP generator on the owner's collector to level 0 with a requirement of 30.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Tutorial")]
	[Tooltip("Setup Tutorial")]
	public class TutorialSetup : FsmStateAction
	{
		public FsmOwnerDefault ownerDefault;
		public FsmOwnerDefault tutorialManObj;
		public bool lockAll;
		
		private UserProfile userProfile;

		public TutorialSetup ()
		{
			
		}
		
		public override void OnEnter ()
		{
			//get own game object
			GameObject tutorialMan = Fsm.GetOwnerDefaultTarget(tutorialManObj);
			
			//instantiate
			GameObject UIRoot = (GameObject) UnityEngine.Object.Instantiate(tutorialMan);
			
			//init
			UIRoot.GetComponent<TutorialManager>().InitTutorial();
			
			userProfile = Manager.UserProfileManager.GetSelectedProfile();

			setupItem();
			setupSkill();
			setupSummon();
			
			//#Mp setup
			GameObject go = Fsm.GetOwnerDefaultTarget(ownerDefault);	
			TutorialObjectCollector collector = go.GetComponent<TutorialObjectCollector>();
            collector.mpGenerator.CurrentMPLevel = 0;
			collector.mpGenerator.RequireMP = 30f;
		}

		private void setupItem()
		{
			SlotItemButton[] items = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
			for(int i=0; i<items.Length; i++)
			{
				items[i].LockButton();
			}
		}
		
		private void setupSkill()
		{
			SkillButton[] skills = GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>();
			for(int i=0; i<skills.Length; i++)
			{
				skills[i].LockButton();
			}
		}
		
		private void setupSummon()
		{
			AutoHeroSummonButton[] autoCards = GameObject.Find("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();
			SummonButton[] cards = GameObject.Find("SummonControl").GetComponentsInChildren<SummonButton>();
			// AutoHeroSummonButton derives from SummonButton, so both kinds go into one list and
			// get the same treatment, auto-hero buttons first.
			List<SummonButton> list = new List<SummonButton>(autoCards);
			list.AddRange(cards);
			SummonButton[] summons = list.ToArray();
			for(int i=0; i<summons.Length; i++)
			{
				// Beyond LockButton, the component and its collider are disabled, so the button
				// gets neither per-frame callbacks nor clicks.
				summons[i].summonIndex = -1;
				summons[i].LockButton();
				summons[i].enabled = false;
				summons[i].collider.enabled = false;
			}
		}

		
		
		
	}
}
