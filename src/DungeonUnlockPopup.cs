/// <summary>
/// Offers a locked dungeon (popup id 9) for its "unlockPrice" in its "buyUnit", laid out as a
/// message popup. Confirming pays and unlocks it when the profile can afford it.
/// </summary>
public class DungeonUnlockPopup : MessagePopup {
	private Definition dungeonDef;

	public override PopupType GetPopupType() {
		return (PopupType)9;
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
		dungeonDef = pDef;
		Localization localization = Localization.instance;
		Definition message = new Definition(pDef.Key);
		message.AttributeMap.Add("Title", localization.Get(pDef.GetAttributeValue("DisplayName")));
		message.AttributeMap.Add("Message", pDef.GetAttributeValue("unlockPrice") + " " + pDef.GetAttributeValue("buyUnit"));
		message.AttributeMap.Add("CancelButtonLabel", " ");
		message.AttributeMap.Add("CloseButtonVisible", "false");
		base.SetupPopUp(pHandler, message);
	}

	public override void ConfirmPressed() {
		if (isReady && isShowing) {
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			BuyUnit unit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), dungeonDef.GetAttributeValue("buyUnit"));
			if (Manager.UpgradeManager.Spend(unit, int.Parse(dungeonDef.GetAttributeValue("unlockPrice")))) {
				profile.UnlockDungeon(dungeonDef.Id);
				profile.SaveUserProfile();
			}
		}
		base.ConfirmPressed();
	}
}
