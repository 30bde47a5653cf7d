/*
 * Looks up the UserProfileManager on the configured object when the state is entered and keeps it
 * in a private field. The action sends no event and never calls Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class LoadGameLevel : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UserProfileManager))]
		[Tooltip("UserProfileManager")]		
        public FsmOwnerDefault userProfileMgrObject;

        private UserProfileManager userProfileMgr;

		public override void Reset()
		{
			
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(userProfileMgrObject);
			userProfileMgr =  go.GetComponent<UserProfileManager>();
		}
	}
}
