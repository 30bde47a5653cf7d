/// <summary>
/// Asks to confirm an upgrade: the entry's name and description laid out as a message popup with
/// OK and Cancel. With SkipAnimation set it hides at once, so a popup opened over it can show.
/// </summary>
public class UpgradePopup : MessagePopup {
	public override PopupType GetPopupType() {
		return PopupType.Upgrade;
	}

	public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef) {
		Localization localization = Localization.instance;
		Definition message = new Definition(((int)PopupType.Upgrade).ToString());
		message.AttributeMap.Add("Title", localization.Get(pDef.GetAttributeValue("name")));
		message.AttributeMap.Add("Message", localization.Get(pDef.GetAttributeValue("Description")));
		message.AttributeMap.Add("CancelButtonLabel", " ");
		message.AttributeMap.Add("CloseButtonVisible", "false");
		SetupPopUp(pHandler, message);
	}

	public override void Hide() {
		if (skipAnimation) {
			OnHideAnimationEnd();
		} else {
			base.Hide();
		}
	}
}
