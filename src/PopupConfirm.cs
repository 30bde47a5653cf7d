/*
 * Forwards a click to the linked controller's ConfirmPressed.
 */
using UnityEngine;

public class PopupConfirm : MonoBehaviour {

	public PopupController popController;

	public void OnClick()
	{
		popController.ConfirmPressed();	
	}
}
