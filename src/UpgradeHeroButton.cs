/*
 * Shows a hero's upgrade row. After the shared refresh, a locked row hides both stat icons and
 * clears both labels. An unlocked row takes health from the level's "maxLife" value and attack
 * from the attribute named in the definition, falling back to SetupAttackText when that attribute
 * doesn't resolve. SetupButton only forwards to the base class, so all hero-specific display
 * happens in RefreshButton.
 */
using UnityEngine;

public class UpgradeHeroButton : UpgradeButton
{
    [SerializeField]
    private UISprite healthIcon;
    [SerializeField]
    private UISysFontLabel healthText;
    [SerializeField]
    private UISprite atkIcon;
    [SerializeField]
    private UISysFontLabel atkText;

    #region implemented abstract members of UpgradeButton

    public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
    {
        base.SetupButton (buttonOwner, type, config, def, currentLevel);
    }
    #endregion
    public override void RefreshButton ()
    {
        base.RefreshButton ();
        if (isLocked)
        {
            healthIcon.enabled = false;
            atkIcon.enabled = false;
            healthText.Text = string.Empty;
            atkText.Text = string.Empty;
        }
        else
        {
            healthIcon.enabled = true;
            atkIcon.enabled = true;

            // Clamps the level to at least 1, so a level of 0 or -1 looks up level 1; the clamped
            // value is written back to the shared currentLevel field.
            currentLevel = Mathf.Max(currentLevel,1);

            ObjectLevelDefinition objDef = null;
            if(currentLevel != -1)
            {
                objDef = config.GetSpecificLevel(def.Key, currentLevel);
            }
            else
            {
                objDef = config.GetSpecificLevel(def.Key, 1);
            }

            healthText.Text = objDef.GetAttributeValue("maxLife");
            // "upgradeAttribute" names which level attribute is shown as attack; it is used only
            // when the name is set and the level definition returns a non-null value for it.
            if(def.AttributeMap["upgradeAttribute"] != null && objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
            {
                atkText.Text = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
            }
            else
            {
                this.SetupAttackText(def, currentLevel);
            }
            
        }
    }

    void SetupAttackText(Definition def, int level)
    {
        // LevelArray is zero-based while levels start at 1, so level 3 reads index 2; level 0 or
        // below is clamped to index 0.
        ObjectLevelDefinition objDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(level -1,0)];

        // Special-attack configs show the total of every damage key on this level times the
        // matching hit count read from the base definition, e.g. damages 10 and 5 with hit counts
        // 2 and 3 give 10*2 + 5*3 = 35.
        if(this.config is SpecialAttackConfiguration)
        {
            float totalAttackDamage = 0;

            for(int i = 0 ; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
            {
                if(objDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
                {
                    totalAttackDamage += float.Parse(objDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))*float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                }
            }

            atkText.Text = totalAttackDamage.ToString();
        }
        else if(objDef.HasAttribute("attackDamage"))
        {
            atkText.Text = objDef.GetAttributeValue("attackDamage");
        }
        else if(objDef.HasAttribute("rangeAtkDamage"))
        {
            atkText.Text = objDef.GetAttributeValue("rangeAtkDamage");
        }
        else if(objDef.HasAttribute("damage"))
        {
            atkText.Text = objDef.GetAttributeValue("damage");
        }
    }
}
