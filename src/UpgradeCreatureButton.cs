/*
 * Extends the upgrade row with a health value and one attack-type value. RefreshButton runs the
 * base refresh first, which sets isLocked, then hides both stats on a locked row. Otherwise it
 * fills them from the current level's data, or from the base definition when the level is -1. A
 * missing health value hides health and moves the attack pair into its x positions. When only one
 * stat is left visible, it is centred.
 */
using UnityEngine;

public class UpgradeCreatureButton : UpgradeButton
{
	[SerializeField]
	private UISprite healthIcon;

	[SerializeField]
	private UISysFontLabel healthText;

	[SerializeField]
	private UISprite atkIcon;

	[SerializeField]
	private UISysFontLabel atkText;

	public override void SetupButton(UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		// Setup is passed straight to the base class.
		base.SetupButton(buttonOwner, type, config, def, currentLevel);
	}

	public override void RefreshButton()
	{
		// The base refresh must run first, because it sets isLocked, which is read below.
		base.RefreshButton();
		if (this.isLocked)
		{
			this.healthIcon.enabled = false;
			this.healthText.enabled = false;
			this.atkIcon.enabled = false;
			this.atkText.enabled = false;
		}
		else
		{
			this.healthIcon.enabled = true;
			this.healthText.enabled = true;
			this.atkIcon.enabled = true;
			this.atkText.enabled = true;
			// An optional upgradeIcon attribute replaces the attack sprite.
			if (this.def.AttributeMap["upgradeIcon"] != null)
			{
				this.atkIcon.spriteName = this.def.GetAttributeValue("upgradeIcon");
			}
			if (this.currentLevel != -1)
			{
				ObjectLevelDefinition specificLevel = this.config.GetSpecificLevel(this.def.Key, this.currentLevel);
				string maxLife = specificLevel.GetAttributeValue("maxLife");
				// Without maxLife, health is hidden and the attack icon and text take the health x
				// positions.
				if (maxLife == null)
				{
					this.healthIcon.enabled = false;
					this.healthText.enabled = false;
					Vector3 localPosition = this.atkIcon.transform.localPosition;
					localPosition.x = this.healthIcon.transform.localPosition.x;
					this.atkIcon.transform.localPosition = localPosition;
					localPosition = this.atkText.transform.localPosition;
					localPosition.x = this.healthText.transform.localPosition.x;
					this.atkText.transform.localPosition = localPosition;
				}
				else
				{
					this.healthText.Text = maxLife;
				}
				// Order of choice: the attribute named by upgradeAttribute, then attackDamage,
				// rangeAtkDamage, and rangeHeal with the heal icon; with none of these the attack
				// pair is hidden.
				if (this.def.AttributeMap["upgradeAttribute"] != null && specificLevel.GetAttributeValue((string)this.def.AttributeMap["upgradeAttribute"]) != null)
				{
					this.atkText.Text = specificLevel.GetAttributeValue((string)this.def.AttributeMap["upgradeAttribute"]);
				}
				else if (specificLevel.GetAttributeValue("attackDamage") != null)
				{
					this.atkText.Text = specificLevel.GetAttributeValue("attackDamage");
				}
				else if (specificLevel.GetAttributeValue("rangeAtkDamage") != null)
				{
					this.atkText.Text = specificLevel.GetAttributeValue("rangeAtkDamage");
				}
				else if (specificLevel.GetAttributeValue("rangeHeal") != null)
				{
					this.atkIcon.spriteName = "icon_heal";
					this.atkIcon.MakePixelPerfect();
					this.atkText.Text = specificLevel.GetAttributeValue("rangeHeal");
				}
				else
				{
					this.atkIcon.enabled = false;
					this.atkText.enabled = false;
				}
			}
			else
			{
				// Level -1 reads the base definition instead, trying attackDamage, then
				// rangeAtkDamage, then damage.
				if (this.def.AttributeMap["maxLife"] != null)
				{
					string maxLife = this.def.GetAttributeValue("maxLife");
					this.healthText.Text = maxLife;
				}
				else
				{
					this.healthIcon.enabled = false;
					this.healthText.enabled = false;
					Vector3 localPosition = this.atkIcon.transform.localPosition;
					localPosition.x = this.healthIcon.transform.localPosition.x;
					this.atkIcon.transform.localPosition = localPosition;
					localPosition = this.atkText.transform.localPosition;
					localPosition.x = this.healthText.transform.localPosition.x;
					this.atkText.transform.localPosition = localPosition;
				}
				if (this.def.AttributeMap["attackDamage"] != null)
				{
					this.atkText.Text = this.def.GetAttributeValue("attackDamage");
				}
				else if (this.def.AttributeMap["rangeAtkDamage"] != null)
				{
					this.atkText.Text = this.def.GetAttributeValue("rangeAtkDamage");
				}
				else if (this.def.AttributeMap["damage"] != null)
				{
					this.atkText.Text = this.def.GetAttributeValue("damage");
				}
				else
				{
					this.atkIcon.enabled = false;
					this.atkText.enabled = false;
				}
			}
			// Picks the single stat that is still visible; a hidden attack pair selects health
			// even if health is hidden too.
			UISprite remainingIcon = null;
			UISysFontLabel remainingText = null;
			// When one stat is hidden, the stat left alone is centred at x -40 (icon) and 20 (text).
			if (!this.atkIcon.enabled)
			{
				remainingIcon = this.healthIcon;
				remainingText = this.healthText;
			}
			else if (!this.healthIcon.enabled)
			{
				remainingIcon = this.atkIcon;
				remainingText = this.atkText;
			}
			// Positions change only when one stat was hidden; if both show, their x positions stay
			// as set.
			if (remainingIcon != null && remainingText != null)
			{
				remainingIcon.transform.localPosition = new Vector3(-40f, remainingIcon.transform.localPosition.y, remainingIcon.transform.localPosition.z);
				remainingText.transform.localPosition = new Vector3(20f, remainingText.transform.localPosition.y, remainingText.transform.localPosition.z);
			}
		}
	}
}
