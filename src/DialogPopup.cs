using System.Collections;

/// <summary>
/// The tutorial's dialog (popup "4"): a message popup showing the step's localized "message". Its
/// Next button answers Confirm and stays open to be refilled with the next message; Close answers
/// Close and hides.
/// </summary>
public class DialogPopup : MessagePopup {
	public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
		Definition def = new Definition(pDef.Key);
		def.AttributeMap = new Hashtable(pDef.AttributeMap);
		def.AttributeMap["Message"] = Localization.instance.Get(pDef.GetAttributeValue("message"));
		base.SetupPopUp(pHandler, def);
	}

	public override void ConfirmPressed() {
		if (isReady && isShowing && responseHandler != null) {
			responseHandler(PopupResponse.Confirm);
		}
	}
}
