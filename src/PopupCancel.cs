using UnityEngine;

public class PopupCancel : MonoBehaviour {

	public PopupController popController;

	public void OnClick()
	{
		// Forwards an NGUI click to the close handler on the owning popup.
		popController.ClosePressed();	
	}
}
