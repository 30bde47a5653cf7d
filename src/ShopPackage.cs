/*
 * Fills one shop tile from the package definition found by its key, and starts a purchase of that
 * key when the tile's button is released. SetupPackage must run first: it stores the key that
 * onClickPurchase later passes on and attaches the click handler. With no internet connection, the
 * click shows a warning popup instead of buying.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopPackage : MonoBehaviour {
    
    [SerializeField]
    UISprite                    icon;

    [SerializeField]
    UISysFontLabel              qtyLabel;

    [SerializeField]
    UISysFontLabel              qtyLabel2;

    [SerializeField]
    UISysFontLabel              priceLabel;

    [SerializeField] private UIButtonEventDispatcher purchaseBtn;
    public UIButtonEventDispatcher PurchaseBtn
    {
        get { return purchaseBtn; }
        set { purchaseBtn = value; }
    }

    [SerializeField]
    Vector2                     boundIconSize = Vector2.zero;
    
    /// <summary>
    /// Replaced in SetupPackage by the definition's "unitType" attribute; Enum.Parse throws if that
    /// text names no BuyUnit member.
    /// </summary>
    BuyUnit                     unitType = BuyUnit.Gems;
    
    string                      packageKey = string.Empty;

    //========================================================
    // Use this for initialization
    //========================================================
    public void SetupPackage(string key)
    {
        packageKey = key;        
        Definition defn = Manager.PackageConfig.GetDefinitionByInternalKey(packageKey);


        // The handler is attached only here, so the button does nothing until SetupPackage has
        // run.
        purchaseBtn.ReleaseHandler += onClickPurchase;


         unitType = (BuyUnit)Enum.Parse(typeof(BuyUnit), defn.GetAttributeValue("unitType"));

        if (unitType == BuyUnit.Coins)
        {
            icon.spriteName = defn.GetAttributeValue("icon");
            qtyLabel.Text   = defn.GetAttributeValue("quantity");

            icon.MakePixelPerfect();
            BoundIconSize();
        }
        else if (unitType == BuyUnit.Gems)
        {
            icon.spriteName = defn.GetAttributeValue("icon");
            qtyLabel.Text   = defn.GetAttributeValue("quantity");

            icon.MakePixelPerfect();
            BoundIconSize();
        }
        else if (unitType == BuyUnit.Both)
        {
            qtyLabel.Text   = defn.GetAttributeValue("qtyGems");
            qtyLabel2.Text  = defn.GetAttributeValue("qtyCoins");
        }
        else
        {
            icon.spriteName = defn.GetAttributeValue("icon");
            qtyLabel.Text   = defn.GetAttributeValue("quantity");
        }

        priceLabel.Text = defn.GetAttributeValue("price");
    }

    //========================================================
    private void BoundIconSize() {
		// A zero vector turns bounding off, and an axis at zero or below is not checked. Scaling
		// is uniform, so the aspect ratio holds: with bound (100, 0) and scale (200, 150), the
		// factor is 0.5 and the scale becomes (100, 75). The y check then sees the reduced scale.
		if(boundIconSize != Vector2.zero) {
			if(boundIconSize.x > 0f && icon.cachedTransform.localScale.x > boundIconSize.x) {
				float posScale = boundIconSize.x / icon.cachedTransform.localScale.x;
				icon.cachedTransform.localScale = icon.cachedTransform.localScale * posScale;
			}
			if(boundIconSize.y > 0f && icon.cachedTransform.localScale.y > boundIconSize.y) {
				float posScale = boundIconSize.y / icon.cachedTransform.localScale.y;
				icon.cachedTransform.localScale = icon.cachedTransform.localScale * posScale;
			}
		}
    }

    //========================================================
    public void onClickPurchase(GameObject sender) {

        Debug.Log("onClickPurchase");
		if(!Manager.IsConnectedToInternet()) {
			Localization locSvc = Localization.instance;
			Hashtable filterData = new Hashtable();
			filterData.Add("PopupIcon", "icon_caution");
			filterData.Add("Title", locSvc.Get("txt_Warning"));
			filterData.Add("Message", locSvc.Get("txt_NoInternetAccessError"));
			filterData.Add("OKButtonLabel", locSvc.Get(" "));
			filterData.Add("CancelButtonVisible", "False");
			filterData.Add("CloseButtonVisible", "false");
			// The popup definition is built here with key "1"; its attribute map supplies the
			// icon, texts and button visibility.
			string key = 1.ToString();
			Definition defn = new Definition (key);
			defn.AttributeMap = filterData;
            Manager.PopupManager.ShowPopup(null, defn);
        } else {
			
			Manager.M3Wrapper.PurchasePackage(packageKey);
		}
    }
}
