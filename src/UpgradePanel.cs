/*
 * Drives the upgrade screen's frame: it shows the stage number, wires Continue and Back to the
 * scene manager, and maps Escape to closing the top popup or going back. It also runs an Amazon
 * shopping flow. On the Amazon store the Amazon button starts hidden and appears only when the
 * service status response reports true. A purchase response is converted into gems and announced
 * in a popup. OnEnable and OnDisable subscribe and unsubscribe the same handlers, including the
 * static AmazonShoppingManager events, so a disabled panel receives no callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour {

    [SerializeField]
    private UIButtonEventDispatcher continueButton;
    [SerializeField]
    private UIButtonEventDispatcher backButton;
    [SerializeField]
    private UIButtonEventDispatcher amazonButton;
    [SerializeField]
    private Transform coinInfo;
    [SerializeField]
    private UISysFontLabel stageLabel;

	void Start () 
    {
        int stageLevel = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
        stageLabel.Text = Localization.instance.Get("txt_StageNum") + " " + stageLevel;

        //If platform is Amazon
        if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
        {
            //Hide Amazon button and start AmazonShopping
            if(amazonButton != null)
            {
                // On Amazon the button stays hidden until HandleServiceStatusResponseHandler
                // receives true; AmazonShopping is initialized only when the button reference
                // exists.
                amazonButton.gameObject.SetActive(false);
                AmazonShopping.Initialize();
            }

            if(coinInfo != null)
            {
                // Moves the coin display to x = 30, keeping its y and z.
                coinInfo.localPosition = new Vector3(30, coinInfo.localPosition.y, coinInfo.localPosition.z);
            }
        }
        else
        {
            if(amazonButton != null)
            {
                // Other stores hide the button without initializing AmazonShopping.
                amazonButton.gameObject.SetActive(false);
            }
        }
	}

    void Update()
    {
        // Escape closes the topmost popup first, and only navigates back when no popup is showing.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            PopupManager popupMgr = Manager.PopupManager;
            if(popupMgr.IsShowing)
            {
                popupMgr.HideLastPopup();
            }
            else
            {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    void OnEnable()
    {
        continueButton.ReleaseHandler += OnClickContinue;
        backButton.ReleaseHandler += OnClickBack;
        amazonButton.ReleaseHandler += OnClickAmazon;

        AmazonShoppingManager.ServiceStatusResponseHandler += HandleServiceStatusResponseHandler;
        AmazonShoppingManager.PurchaseResponseHandler += HandlePurchaseResponse;
    }
	
    void OnDisable()
    {
        continueButton.ReleaseHandler -= OnClickContinue;
        backButton.ReleaseHandler -= OnClickBack;
        amazonButton.ReleaseHandler -= OnClickAmazon;

        AmazonShoppingManager.ServiceStatusResponseHandler -= HandleServiceStatusResponseHandler;
        AmazonShoppingManager.PurchaseResponseHandler -= HandlePurchaseResponse;
    }

    public void OnClickContinue(GameObject sender)
    {
        Manager.SceneManager.OnClickContinue();
    }

    public void OnClickBack(GameObject sender)
    {
        Manager.SceneManager.OnClickBack();
    }

    public void OnClickAmazon(GameObject sender)
    {
        //Get Cargo
        string cargo = string.Empty;
        try 
        {
            // The cargo string goes only to the log; a failure is logged as a warning and the
            // shopping popup still opens.
            cargo = Muneris.Muneris.Instance.GetCargo().ToString();

            Debug.Log(cargo);
        }
        catch(Exception e)
        {
            Debug.LogWarning("Fail to get Envar, " + e.Message);
        }

        string category = "all";
        string term = "thor"; //Default term is "thor"
        float exchangeRate = 1.0f; //Default 1 area = 1 gem

        //Set AmazonShopping
        AmazonShopping.SetCategory(category);
        AmazonShopping.SetSearchTerm(term);
        // With the default rate of 1.0, this passes 0.04.
        AmazonShopping.SetExchangeRate((exchangeRate * 0.04f)); // coin to currency!
        AmazonShopping.SetCurrency("Gems");
        AmazonShopping.ShowPopup();
    }

    public void HandleServiceStatusResponseHandler(bool value)
    {
        // Only a true status reveals the button; false leaves its current state unchanged.
        if(value)
        {
            if(amazonButton != null)
            {
                amazonButton.gameObject.SetActive(true);
            }
        }
    }

    public void HandlePurchaseResponse(List<float> values)
    {
        string cargo = string.Empty;
        try 
        {
            cargo = Muneris.Muneris.Instance.GetCargo().ToString();
        }
        catch(Exception e)
        {
            Debug.LogWarning("Fail to get Envar, " + e.Message);
        }

        float exchangeRate = 1.0f;

        int totalTrasferCoin = 0;

        foreach(float value in values)
        {
            // Each value is converted and truncated separately before summing. Values 45 and 45
            // give 1 + 1 = 2 gems (1.8 truncated twice), where converting the sum 90 would give 3;
            // any value below 25 adds nothing.
            totalTrasferCoin += (int)((value * 0.04f) * exchangeRate);
        }

        // A zero total credits nothing and shows no popup.
        if(totalTrasferCoin > 0)
        {
            Localization loc = Localization.instance;
            Hashtable info = new Hashtable();

            //display popup
            info.Add("Title", loc.Get("txt_IAPSuccessTitle"));

            // Passes the negated total to Purchase under the gem unit.
            Manager.UpgradeManager.Purchase(BuyUnit.Gems, totalTrasferCoin * -1);

            info.Add("Message", (string.Format(loc.Get("txt_ReceivedGems"), totalTrasferCoin)));
            info.Add("PopupIcon", "icon_caution");
            info.Add("OKButtonLabel", " ");
            info.Add("CancelButtonVisible", "False");
            info.Add("CloseButtonVisible", "false");

            // The popup definition is built on the fly: its type key is "1" and its attribute map
            // is the info table, which carries the title, message, icon and button settings.
            string type = 1.ToString();
            Definition def = new Definition(type);
            def.AttributeMap = info;
            
            Manager.PopupManager.ShowPopup(null, def);
        }
    }
}
