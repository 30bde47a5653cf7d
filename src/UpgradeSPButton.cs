/*
 * Shows a special attack's upgrade row. It refreshes as soon as it is set up; a locked row hides
 * the attack icon and clears its label, and an unlocked row shows an optional custom icon and an
 * attack value. That value comes from the attribute named by "upgradeAttribute" when it resolves,
 * otherwise from the sum of each damage key times its hit count. A currentLevel of -1 reads from
 * level 1 and the base definition instead of the current level. The icon and label are moved to
 * fixed x positions at the end of every refresh, locked or not.
 */
using UnityEngine;

public class UpgradeSPButton : UpgradeButton
{

    public UISprite atkIcon;
    public UISysFontLabel atkText;
 
 	public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
 	{
 		base.SetupButton (buttonOwner, type, config, def, currentLevel);
        // Refreshing here fills the row at setup, without waiting for the owning tab to show.
        this.RefreshButton();
    }

    public override void RefreshButton()
    {
		base.RefreshButton ();

        if(isLocked)
        {
            atkIcon.enabled = false;
            atkText.Text = string.Empty;
        }
        else
        {
            atkIcon.enabled = true;

            // "upgradeIcon", when set, replaces the attack icon's sprite.
            if(def.AttributeMap["upgradeIcon"] != null)
            {
                atkIcon.spriteName = def.GetAttributeValue("upgradeIcon");
            }

            float totalAttackDamage = 0;
            string attackDamage = string.Empty;

            if(currentLevel != -1)
            {
                ObjectLevelDefinition objDef = config.GetSpecificLevel(def.Key, currentLevel);

                // Uses the attribute named by "upgradeAttribute" only if the level definition has
                // a non-null value for it.
                if(def.AttributeMap["upgradeAttribute"] != null && objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    attackDamage = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else
                {
                    for(int i = 0 ; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        if(objDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
                        {
                            // Damage comes from the level definition and hit count from the base
                            // definition, e.g. two damage keys give 10 × 2 + 5 × 3 = 35.
                            totalAttackDamage += float.Parse(objDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))*float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                        }
                    }
                    attackDamage = totalAttackDamage.ToString();
                }
            }
            else
            {
                // With level -1, the level-1 definition is read as a fallback.
                ObjectLevelDefinition objDef = config.GetSpecificLevel(def.Key, 1);

                string attributeStr = null;
                
                if(def.AttributeMap["upgradeAttribute"] != null)
                {
                    // The named attribute is looked up on the base definition first, then on the
                    // level-1 definition.
                    if(def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] != null)
                    {
                        attributeStr = def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                    else if(objDef.HasAttribute((string)def.AttributeMap["upgradeAttribute"]))
                    {
                        attributeStr = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                }

                if(def.AttributeMap["upgradeAttribute"] != null && attributeStr != null)
                {
                    attackDamage = attributeStr;
                }
                else
                {
                    for(int i = 0 ; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        // This path reads both damage and hit count from the base definition; a
                        // damage key without a parseable hit count makes float.Parse throw.
                        if(def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] != null)
                        {
                            totalAttackDamage += float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))*float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                        }
                    }
                    attackDamage = totalAttackDamage.ToString();
                }
            }
            
            
            atkText.Text = attackDamage;
        }

        UISprite icon = atkIcon;
        UISysFontLabel text = atkText;

        if(icon != null && text != null)
        {
            // Runs after either branch: the icon's x is forced to -1 and the label's to 52,
            // keeping y and z.
            icon.transform.localPosition = new Vector3(-1, icon.transform.localPosition.y, icon.transform.localPosition.z);
            text.transform.localPosition = new Vector3(52, text.transform.localPosition.y, text.transform.localPosition.z);
        }
    }
}
