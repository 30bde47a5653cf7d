using UnityEngine;

public class PopupClose : MonoBehaviour {

	public PopupController popController;
		

	public void Onclick()
	{
		// The lower-case "Onclick" name does not match NGUI's OnClick message.
		popController.ClosePressed();
	}
}
