/*
 * Support upgrade row that keeps the base button behaviour, except that the two slot-limit keys
 * relabel the button with the localized buy text.
 */
using UnityEngine;

public class UpgradeSupportButton : UpgradeButton 
{
	#region implemented abstract members of UpgradeButton
	public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		base.SetupButton (buttonOwner, type, config, def, currentLevel);
	}
	public override void RefreshButton ()
	{
		base.RefreshButton ();

        // Runs after base.RefreshButton, so this label wins over any text the base refresh set.
        if(def.Key == "SPSlotLimit" || def.Key == "summonSlotLimit")
        {
            buttonLabel.Text = Localization.instance.Get("txt_Buy");
        }
	}
	#endregion
	
}
