/*
 * Steps through the owner's TutorialManager definitions as dialog popups. OnEnter finds the
 * collector on the owner and opens a new popup. Confirming runs the definition's action if it has
 * one and advances tutorialID. It then reuses the same popup for the next definition when that
 * definition has a message, and otherwise fires checkEvent. Closing resets the arrow, then either
 * fires endTutorial and finishes, or applies the pointer, action and checking settings and loads
 * the next section. tutorialDef is the state that the display and both handlers share.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Tutorial")]

	public class TutorialPopupControl : FsmStateAction
	{
		/// <summary>
		/// checkEvent is fired when the flow hands off to a check; endTutorial is fired when a
		/// closed definition has the endTutorial attribute.
		/// </summary>
		public FsmOwnerDefault ownerDefault;
		public FsmEvent checkEvent;
		public FsmEvent endTutorial;
		
		private TutorialObjectCollector collector;
		private DialogPopup tutorialPopup;
		private Definition tutorialDef;
	
		
		public TutorialPopupControl ()
		{
			
		}
		
		
		public override void OnEnter ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(ownerDefault);
			collector = go.GetComponent<TutorialObjectCollector>();
			ShowDialog(true);
		}
		
		public void ShowDialog(bool newPopup)
		{
			//Init Show Nothing
			collector.tutorialManager.showPointer(false);
			
			//ArrowPoint
			collector.tutorialManager.setArrowPoint(true);

			//Tutorial Popup
			tutorialDef = collector.tutorialManager.GetTutorialDefinition();
			
			tutorialDef.Key = 4.ToString();
			
			if(tutorialDef.AttributeMap["cameraTarget"] != null)
			{
				string target = tutorialDef.GetAttributeValue("cameraTarget");
				// Enum.Parse throws ArgumentException when the text matches no CameraTarget
				// member, and the match is case-sensitive, so the data must use the exact enum
				// names.
				TutorialManager.CameraTarget cameraTarget = (TutorialManager.CameraTarget)System.Enum.Parse(typeof(TutorialManager.CameraTarget), target);
				collector.tutorialManager.ChangeCameraTarget(cameraTarget);	
			}

			// A new popup is shown on entry and after a section change; after a confirm the
			// existing popup is set up again, so tutorialPopup must already hold one from an
			// earlier call.
			if(newPopup == true)
			{
				tutorialPopup = (DialogPopup) Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(PressNextPopup), tutorialDef);
			}
			else
			{
				
				tutorialPopup.SetupPopUp(new PopupController.PopupHandler(PressNextPopup), tutorialDef);	
			}
		}
		
		private void PressNextPopup(PopupResponse response)
		{				
			Debug.Log("TutorialPopupControl - Popup - " + collector.tutorialManager.tutorialSection + ":" + collector.tutorialManager.tutorialID);
			// Cancel takes no step here; only Confirm and Close move the tutorial on.
			switch(response)
			{
			case PopupResponse.Confirm:
			{
				HandlePopupConfirmed();
				break;
			}
			case PopupResponse.Cancel:
			{
				break;
			}
			case PopupResponse.Close:
			{
				HandlePopupClosed();
				break;
			}
			}
		}

		private void HandlePopupClosed()
		{
			
			//Reset Arrow
			collector.tutorialManager.setArrowPoint(false);
			
			
			//Prepare in case go to next scene. close popup then no need to do following.
			//Don't jump when meet tutorial end point
			if (tutorialDef.AttributeMap["endTutorial"] != null)
			{
				// Ending takes precedence, so pointer, action and checking attributes on the same
				// definition are skipped.
				Fsm.Event(endTutorial);
				Finish();
				return;
			}
			
			if(tutorialDef.AttributeMap["pointerPosition"] != null)
			{
				string position = tutorialDef.GetAttributeValue( "pointerPosition");
				collector.tutorialManager.showPointer(true);
			}

			if (tutorialDef.AttributeMap["tutorialAction"] != null)
			{
				string action = tutorialDef.GetAttributeValue("tutorialAction");
				TutorialManager.TutorialAction tutorialAction = (TutorialManager.TutorialAction)System.Enum.Parse(typeof(TutorialManager.TutorialAction), action);
				collector.tutorialManager.DoTutorialAction(tutorialAction);
			}
			
			if (tutorialDef.AttributeMap["tutorialChecking"] != null)
			{
				string checking = tutorialDef.GetAttributeValue("tutorialChecking");
				TutorialManager.TutorialChecking tutorialChecking = (TutorialManager.TutorialChecking)System.Enum.Parse(typeof(TutorialManager.TutorialChecking), checking);
				// The checking mode is stored and the next section is loaded before checkEvent is
				// sent, so the state that event reaches sees both.
				collector.tutorialManager.tutorialChecking = tutorialChecking;
				collector.tutorialManager.LoadNextSection();
				Fsm.Event(checkEvent);
			}
			else
			{
				collector.tutorialManager.LoadNextSection();		
				// Without a checking step, the next section's first definition is shown at once in
				// a fresh popup.
				ShowDialog(true);
			}
					
		}
		
		private void HandlePopupConfirmed()
		{
			if (tutorialDef.AttributeMap["tutorialAction"] != null)
			{
				string action = tutorialDef.GetAttributeValue("tutorialAction");
				TutorialManager.TutorialAction tutorialAction = (TutorialManager.TutorialAction)System.Enum.Parse(typeof(TutorialManager.TutorialAction), action);
				collector.tutorialManager.DoTutorialAction(tutorialAction);
			}
			
			// The ID is advanced before the definition is fetched again, so an ID of 2 moves to
			// entry 3 of the same section.
			collector.tutorialManager.tutorialID++;
			
			tutorialDef = collector.tutorialManager.GetTutorialDefinition();		
			// A next entry without a message ends the popup chain and hands control to checkEvent.
			if(tutorialDef.AttributeMap["message"] != null)
			{
				ShowDialog(false);	
			}else
			{
				Fsm.Event(checkEvent);
			}

		}
		
	}
}
