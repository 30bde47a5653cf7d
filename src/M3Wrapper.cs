/*
 * Bridges the game to the Muneris SDK by setting up banner ads and a callback object, then turning
 * scene changes, app resume and shop actions into banner show/hide calls, app event reports and
 * popups. LoadAdsWithScene takes a target scene and toggles the banner. In menu scenes it also
 * shows either a pending credit popup or a cached text message from the user profile. A purchase
 * starts in PurchasePackage, which opens a loading popup kept in loadingPopup; the onPurchase
 * handlers close that popup, report analytics with the current stage and hero, and on success
 * credit coins or gems and update running totals. Start must run before the banner methods, since
 * they read the callback it creates.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris;
using Muneris.AppEvent;
using Muneris.Takeover;
using Muneris.BannerAd;
using Muneris.VirtualStore;

public class M3Wrapper : MonoBehaviour
{
	
	/// <summary>
	/// These IDs are needed if you transmit these events via Muneris.
	/// </summary>
	public const string featureAd = "featured";
	public const string customerSupport = "customersupport";
	public const string offers = "offers";
	public const string bannerAd = "adZone";
	public const string moreapps = "moreapps";
	
	/// <summary>
	/// Keys of each dictionary in advBanner, holding the click-through link and the image address
	/// copied from remote cargo by LoadAdvBanner.
	/// </summary>
	public const string KEY_BANNER_URL = "url";
	public const string KEY_BANNER_IMG_URL = "imgUrl";
	
	/// <summary>
	/// Created and registered with Muneris in Start; the banner methods read its BannerAdResponse
	/// to show, hide or remove the loaded banner.
	/// </summary>
	public M3Callback callback;
	
	/// <summary>
	/// Banner entries parsed by LoadAdvBanner, each holding both KEY_BANNER_URL and
	/// KEY_BANNER_IMG_URL; null until that method first runs.
	/// </summary>
	private List<Dictionary<string, string>> advBanner;
	
	/// <summary>
	/// Set true between a featured takeover's load and its dismissal or a new request, through the
	/// OnTakeover handlers below.
	/// </summary>
	private bool showingFeatureTakeover = false;
	
	/// <summary>
	/// Guards ShowBannerAds: while false, a show request reports the banner event instead of
	/// showing. RemoveBannerAds resets it.
	/// </summary>
	private bool isLoadedBannerAd = false;
	
	/// <summary>
	/// The Small popup opened by PurchasePackage; the purchase result handlers hide it by its
	/// ticket.
	/// </summary>
	private MessagePopup loadingPopup;
	
	public bool ShowingFeatureTakeover 
	{ 
		get {
			return showingFeatureTakeover;
		}
	}
	
	void Start ()
	{	
		// Both banners sit at the bottom in the standard 320x50 size; the registered one uses the
		// bannerAd zone id that LoadBannerAds reports.
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		BannerAds.SetDefaultBannerAd(BannerPosition.PositionBottom,BannerSize.Standard320x50,true);
		BannerAds.RegisterBannerAd(bannerAd, BannerPosition.PositionBottom, BannerSize.Standard320x50, true);
		// The callback is created here, so the banner methods that dereference it depend on Start
		// having run first.
		callback = new M3Callback();
		Muneris.Muneris.AddCallback(callback);
	}
	
	/// <summary>
	/// The credit popup takes precedence: while CachedCoins or CachedGems is positive, a cached
	/// text message waits for a later call in which no credits are pending.
	/// </summary>
	public void GetCreditsAndMessages()
	{
		if(GetCredits()){
			// Do not show User Message when showing Receive Credit popup
		}
		else
		{
			GetTxtMsg();
		}
	}
	
	public static bool isShowedTakeover = false;
	
	/// <summary>
	/// Returns true and shows one success popup when cached coins or gems are pending, and false
	/// with no side effect otherwise. Each positive amount is passed to Purchase negated, the same
	/// sign onPurchaseSucceeded uses for package contents. Both caches are then zeroed so the grant
	/// happens once.
	/// </summary>
	public bool GetCredits()
	{
		Hashtable attributes = new Hashtable();
		int coins = Manager.UserProfileManager.CachedCoins;
		int gems = Manager.UserProfileManager.CachedGems;
		if(coins > 0 || gems > 0)
		{
			Debug.Log("+++++++++ Show Credit popup ++++++++++++");
			Debug.Log("CachedMsg : "+Manager.UserProfileManager.CachedMsg);
			Debug.Log("cachedCoins : "+coins);
			Debug.Log("cachedGems : "+gems);
			
			
			Localization localize = Localization.instance;
			
			if(coins > 0)
			{
				Manager.UpgradeManager.Purchase( BuyUnit.Coins, -Manager.UserProfileManager.CachedCoins);
				// Message choice: coins only uses txt_ReceivedCoins, gems only uses
				// txt_ReceivedGems, and both (say 100 coins, 5 gems) ends with txt_ReceivedBoth
				// formatted gems first, then coins. Each is prefixed by CachedMsg and a newline.
				attributes.Add("Message",Manager.UserProfileManager.CachedMsg+"\n" + string.Format(localize.Get("txt_ReceivedCoins"), coins.ToString()));
			}
			
			if(gems > 0)
			{
				Manager.UpgradeManager.Purchase( BuyUnit.Gems, -Manager.UserProfileManager.CachedGems);
				attributes["Message"] = Manager.UserProfileManager.CachedMsg+"\n" + string.Format(localize.Get("txt_ReceivedGems"), gems.ToString());
			}
			
			if(coins > 0 && gems > 0)
			{
				attributes["Message"] = Manager.UserProfileManager.CachedMsg+"\n" + string.Format(localize.Get("txt_ReceivedBoth"), gems.ToString(), coins.ToString());
			}
			
			Manager.UserProfileManager.CachedGems = 0;
			Manager.UserProfileManager.CachedCoins = 0;
			
			
			
			attributes.Add("PopupIcon", "icon_caution");
			attributes.Add("Title", localize.Get("txt_IAPSuccessTitle"));
			attributes.Add("MessageAlign","Center");
			attributes.Add("OKButtonVisible","false");
			attributes.Add("CancelButtonVisible","false");
			
			// The popup definition id is the numeric value of PopupType.Message as a string, the
			// same pattern every popup in this class uses.
			string id = ((int)PopupType.Message).ToString();
			Definition definition = new Definition(id);
			definition.AttributeMap = attributes;
			Manager.PopupManager.ShowPopup(null,definition);
			return true;
		}
		return false;
	
	}
	
	/// <summary>
	/// Shows the cached text message once, then clears it so the next CheckMessages does not repeat
	/// it; a null or empty message shows nothing.
	/// </summary>
	public void GetTxtMsg()
	{
		string msg = Manager.UserProfileManager.CachedTextMsg;
		if(!string.IsNullOrEmpty(msg))
		{
			Localization localize = Localization.instance;
			Hashtable attributes = new Hashtable();
			attributes.Add("PopupIcon", "icon_caution");
			attributes.Add("Title", " ");
			attributes.Add("Message", msg );
			attributes.Add("CloseButtonVisible","false");
			string id = ((int)PopupType.Message).ToString();
			Definition definition = new Definition(id);
			definition.AttributeMap = attributes;
			Manager.PopupManager.ShowPopup(null,definition);
			Manager.UserProfileManager.CachedTextMsg = string.Empty;
		}
				
	}
	
	/// <summary>
	/// Gameplay, hero-opening and tutorial scenes hide the banner, while Loading, Title and
	/// unlisted scenes remove it; Opening and OP_Hero1 do both. Only the profile, upgrade and lobby
	/// scenes show it, and those three plus Title also check for pending credits or messages.
	/// </summary>
	public void LoadAdsWithScene(Scene targetScene)
	{
		switch(targetScene)
		{
			case Scene.Loading:
				RemoveBannerAds();
				break;
			case Scene.PlayGame:
				HideBannerAds();
				break;
			case Scene.Opening:
				HideBannerAds();
				RemoveBannerAds();
				break;
			case Scene.OP_Hero1:
				HideBannerAds();
				RemoveBannerAds();
				break;
			case Scene.OP_Hero2:
				HideBannerAds();
				break;
			case Scene.OP_Hero3:
				HideBannerAds();
				break;
			case Scene.Tutorial:
				HideBannerAds();
				break;
			case Scene.Title:
				RemoveBannerAds();
				
				CheckMessages();
				break;
			
			case Scene.UserProfile:
				ShowBannerAds();
				CheckMessages();
				break;
			
			case Scene.UpgradeMenu:
				ShowBannerAds();
				CheckMessages();
				break;
			
			case Scene.Lobby:
				ShowBannerAds();
				CheckMessages();
				break;
			
			default:
                RemoveBannerAds();
				break;
		}
		
	}
	
	/// <summary>
	/// Acts on resume only, when pause is false. In the four listed menu scenes a float drawn from
	/// 0 to 10 must exceed 7, so about three resumes in ten request a featured ad.
	/// </summary>
	void OnApplicationPause(bool pause)
    {
		if(!pause)
		{
			if(Manager.SceneManager.CurrentScene == Scene.Title
				|| Manager.SceneManager.CurrentScene == Scene.Option
				|| Manager.SceneManager.CurrentScene == Scene.UserProfile
				|| Manager.SceneManager.CurrentScene == Scene.MapSelection)
			{
				if(UnityEngine.Random.Range(0,10f) > 7)
				{
					UnityEngine.Debug.Log("[On Application Pause] - Feature Ad");
	        		LoadFeaturedAds();
				}
	        }
		}
	}
	
	/// <summary>
	/// Reports each action name at most once per device, because a PlayerPrefs key with that name
	/// marks it done and makes repeated calls do nothing.
	/// </summary>
	public void CompleteAction(string actionName)
	{
		if(!PlayerPrefs.HasKey(actionName))
		{
			PlayerPrefs.SetInt(actionName,1);
			UnityEngine.Debug.Log(">>>> ||| PPA: " + actionName);
			AppEvents.Report(actionName);
		}
	}
	
	public void CheckMessages()
	{
		GetCreditsAndMessages();
	}
	
	/// <summary>
	/// Picks one parsed banner at random; the int Range excludes its upper bound, so with 3 entries
	/// the index is 0, 1 or 2. With no parsed banners it returns a new empty dictionary rather than
	/// null.
	/// </summary>
	public Dictionary<string, string> GetAdvBanner()
	{
		if(advBanner != null && advBanner.Count > 0)
		{
			int selected = UnityEngine.Random.Range(0,advBanner.Count);
			return advBanner[selected];
		}
		return new Dictionary<string, string>();
	}
	
	public bool HasOffers()
	{
		Debug.Log(">>>>>> M3Wrapper: HasOffers");
		return Takeovers.HasTakeover(offers);
	}
	
	/// <summary>
	/// Reporting the offers event is the only action here; any display is left to the SDK's
	/// response to that event.
	/// </summary>
	public void ShowOffers()
	{
		Debug.Log(">>>>>> M3Wrapper: ShowOffers");
		AppEvents.Report( offers );
	}
	
	public void LoadBannerAds()
	{
		Debug.Log(">>>>>> M3Wrapper: LoadBannerAds");
		AppEvents.Report( bannerAd );
	}
	/// <summary>
	/// Drops the banner response if one exists and clears isLoadedBannerAd, so the next
	/// ShowBannerAds sends a load request again.
	/// </summary>
	public void RemoveBannerAds()
	{
		Debug.Log(">>>>>> M3Wrapper: RemoveBannerAds");
		if(callback.BannerAdResponse != null)
		{
			callback.BannerAdResponse.Remove();
		}
		
		isLoadedBannerAd = false;
	}
	
	/// <summary>
	/// With no loaded banner, a show request turns into a load request through the bannerAd event.
	/// </summary>
	public void ShowBannerAds()
	{
		Debug.Log(">>>>>> M3Wrapper: ShowBannerAds");
		if(isLoadedBannerAd)
		{
			if(callback != null && callback.BannerAdResponse != null)
			{
				Debug.Log(">> call native method :  callback.BannerAdResponse.Show()");
				callback.BannerAdResponse.Show();
			}
		}
		else {
			LoadBannerAds();
		}
	}

	public void HideBannerAds()
	{
		Debug.Log(">>>>>> M3Wrapper: HideBannerAds");
		// small banner
		if(callback.BannerAdResponse != null)
		{
			Debug.Log(">> call native method :  callback.BannerAdResponse.Hide()");
			callback.BannerAdResponse.Hide();
		}
		return;
	}

	
	public void LoadFeaturedAds()
	{
		Debug.Log(">>>>>> M3Wrapper: LoadFeaturedAds() >>>>>>>>");
		AppEvents.Report( featureAd );
	}

	public bool HasMoreapps()
	{
		Debug.Log(">>>>>> M3Wrapper: HasMoreapps");
		return Takeovers.HasTakeover( moreapps );
	}
	
	public void ShowMoreApps()
	{
		AppEvents.Report( moreapps );
	}
	
	public void ShowCustomerSupport()
	{
		AppEvents.Report( customerSupport );
	}
	
#region Private methods
	/// <summary>
	/// Rebuilds advBanner from scratch on each call, reading only the "advBanner" entry of the
	/// remote cargo. Each child of that entry that is itself a dictionary with both url and imgUrl
	/// becomes one list element. A child missing either key is logged and skipped; a non-dictionary
	/// child is skipped silently.
	/// </summary>
	public void LoadAdvBanner()
	{
		Debug.Log("Load Banner....");
		string cargoFile = Muneris.Muneris.Instance.GetCargo().ToString();

		
		advBanner = new List<Dictionary<string, string>>();
		
		if(cargoFile != null && cargoFile != string.Empty)
		{
			Hashtable cargo = Muneris.Muneris.Instance.GetCargo();
			
			foreach( string cargoKey in cargo.Keys )
			{
				if( cargoKey == "advBanner" )
				{
					IDictionary dict = (IDictionary) cargo[ cargoKey];
					
					Dictionary<string, string> subDic = new Dictionary<string, string>();
					
					foreach( string subkey in dict.Keys)
					{
						if (dict[subkey] is IDictionary)
						{
							IDictionary subcargo = (IDictionary) dict[ subkey];

							if(subcargo.Contains(KEY_BANNER_URL) && subcargo.Contains(KEY_BANNER_IMG_URL))
							{
								// A fresh dictionary per entry keeps list elements separate, so
								// each banner added to the list is its own object.
								subDic = new Dictionary<string, string>();
								subDic.Add(KEY_BANNER_URL, (string) subcargo[KEY_BANNER_URL]);
								subDic.Add(KEY_BANNER_IMG_URL, (string) subcargo[KEY_BANNER_IMG_URL]);
								
								advBanner.Add(subDic);
								Debug.Log("add banner id " + subkey+" : "+(string) subcargo[KEY_BANNER_URL] + " : " + (string) subcargo[KEY_BANNER_IMG_URL]);
							}
							else
							{
								Debug.Log("Banner id("+subkey+") url or imgUrl is missing, check envar setting");
							}
							
						}
					}
				}
			}	
		}
	}
#endregion "Private methods"
	
	/// <summary>
	/// Forwards to AppEvents.Report without logging, unlike the one-argument Report below.
	/// </summary>
	public static void  LogEvent(string eventString){
        AppEvents.Report(eventString);
    }

	
	public static void Report( string eventName )
	{
		UnityEngine.Debug.Log("M3Wrapper.Report - " + eventName);
		AppEvents.Report( eventName );
	}
	
	/// <summary>
	/// This overload and LogEventParams both pass the name and parameter table to AppEvents
	/// unchanged, with no logging.
	/// </summary>
	public static void Report( string eventName, Hashtable @params )
	{
		AppEvents.Report( eventName, @params );
	}
	
	public static void LogEventParams(string eventName, Hashtable @params)
	{
		AppEvents.Report( eventName, @params );
	}

	/// <summary>
	/// These three handlers react only to the featured takeover event: a new request or a dismissal
	/// clears the flag, and a finished load sets it.
	/// </summary>
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent) 
	{
		if (takeoverEvent.Event == featureAd) {
        	showingFeatureTakeover = false;
		}
    }
	
	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent) 
	{
		if (takeoverEvent.Event == featureAd) {
        	showingFeatureTakeover = true;
		}
	}
	
	public void OnTakeoverDismissed(TakeoverEvent takeoverEvent) 
	{
		if (takeoverEvent.Event == featureAd) {
        	showingFeatureTakeover = false;
		}
	}
	
	#region "PURCHASE"
	/// <summary>
	/// Spends gemNum gems, then passes the negated coinNum to Purchase, the sign this class uses to
	/// credit currency. Nothing happens if the selected profile holds fewer than gemNum gems.
	/// </summary>
	public void TransferGemToCoin(int gemNum, int coinNum)
	{
		if(Manager.UserProfileManager.GetSelectedProfile().Gems >= gemNum)
		{
			Manager.UpgradeManager.Purchase( BuyUnit.Gems, gemNum);
			Manager.UpgradeManager.Purchase( BuyUnit.Coins, -coinNum);
		}
	}
	
	/// <summary>
	/// Reports a request event tagged with the current stage level and hero, then opens a Small
	/// loading popup. The popup is stored in loadingPopup before the store purchase begins, so the
	/// result handlers can close it by ticket.
	/// </summary>
	public void PurchasePackage(string packageKey)
	{
		Debug.Log(">>>>>> M3Wrapper: PurchasePackage :"+packageKey);
		
		int stageId = Manager.DungeonConfig.GetStageLevel(
			Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		
		Hashtable param = new Hashtable();
		param.Add("ItemName", packageKey);
		param.Add("Stage", stageId);
		param.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		param.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.Report("[Shop] Buy package Request " , param);
		
		Localization localize = Localization.instance;
		Hashtable attributes = new Hashtable();
		attributes.Add("Message", localize.Get("txt_LoadingIAP"));
		attributes.Add("Title", " ");
		string id = ((int)PopupType.Small).ToString();
		Definition definition = new Definition(id);
		definition.AttributeMap = attributes;
		loadingPopup = (MessagePopup)Manager.PopupManager.ShowPopup(null, definition);
		
		VirtualStore.Purchase(packageKey);
	}
	
	public void onPurchaseSucceeded(string itemName){
		
		Localization localize = Localization.instance;
		
		Manager.UserProfileManager.CachedCoins = 0;//rest offers reward
		
		Debug.Log(">>>> onPurchaseSucceeded: " + itemName);
		
		// The ticket hides exactly the loading popup. Without a stored popup, an open loading popup
		// (type Small) is force-hidden instead.
		if(loadingPopup != null)
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		else
			Manager.PopupManager.ForceHidePopup(PopupType.Small);
		
		// The item name is looked up as a package's internal key; its unitType attribute must name
		// a BuyUnit member, or Enum.Parse throws.
		Definition packageDefinition = Manager.PackageConfig.GetDefinitionByInternalKey(itemName);
		
		
		BuyUnit buyType = (BuyUnit) System.Enum.Parse(typeof(BuyUnit),packageDefinition.GetAttributeValue("unitType"));
		
		//tracking all of purchase cash 
		string paidMoneyTotalStr = Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal");
		// A missing PaidMoneyTotal entry counts as 0, and the updated sum is stored back as a
		// string.
		float paidMoneyTotal = (paidMoneyTotalStr == null ? 0 : float.Parse(paidMoneyTotalStr));
		
		string price = packageDefinition.GetAttributeValue("price");
		// Substring(3) drops the currency of a price in money, so "USD1.99" adds 1.99. A coin
		// package's price is its gem count, which adds nothing.
		if(buyType != BuyUnit.Coins)
			paidMoneyTotal += float.Parse(price.Substring(3));
		
		Manager.UserProfileManager.AddKeyPairConfig("PaidMoneyTotal", paidMoneyTotal.ToString());
		
		string message;
		
		// A Both package grants qtyCoins and qtyGems separately, each recorded by
		// SaveEarnCashTotal; other packages grant quantity of their own unit. A Coins package of
		// 500 formats txt_IAPSuccessMsg2 with 500, and any other single unit uses
		// txt_IAPSuccessMsg.
		if(buyType ==  BuyUnit.Both)
		{
			int coins = int.Parse(packageDefinition.GetAttributeValue("qtyCoins"));
			Manager.UpgradeManager.Purchase( BuyUnit.Coins, -coins);
			SaveEarnCashTotal(BuyUnit.Coins, coins);
			
			int gems = int.Parse(packageDefinition.GetAttributeValue("qtyGems"));
			Manager.UpgradeManager.Purchase( BuyUnit.Gems, -gems);
			SaveEarnCashTotal(BuyUnit.Gems, gems);
			
			message = string.Format(localize.Get("txt_IAPSuccessMsg3"), coins, gems);
		}
		else
		{
			int qty = int.Parse(packageDefinition.GetAttributeValue("quantity"));
			Manager.UpgradeManager.Purchase( buyType, -qty);
			SaveEarnCashTotal(buyType, qty);
			
			message = string.Format(localize.Get(buyType == BuyUnit.Coins? "txt_IAPSuccessMsg2": "txt_IAPSuccessMsg"), qty);
		}
		
		int stageId = Manager.DungeonConfig.GetStageLevel(
			Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		
		Hashtable param = new Hashtable();
		param.Add("ItemName", itemName);
		param.Add("Stage", stageId);
		param.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		param.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.Report("[Shop] Buy package", param);
		
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", localize.Get("txt_IAPSuccessTitle"));
		attributes.Add("Message", message);
		attributes.Add("OKButtonLabel"," ");
		attributes.Add("CancelButtonVisible","False");
		attributes.Add("CloseButtonVisible","false");
		attributes.Add("PopupIcon", "icon_caution");
		
		string id = ((int)PopupType.Message).ToString();
		Definition definition = new Definition(id);
		definition.AttributeMap = attributes;
		Manager.PopupManager.ShowPopup(null, definition);
		
	}
	
	/// <summary>
	/// Keeps a running count of currency granted: coins go under PaidMoneyEARNCoinsTotal and every
	/// other unit under PaidMoneyEARNTotal. A stored "120" plus qty 50 is saved as "170", and a
	/// missing key starts from 0.
	/// </summary>
	private void SaveEarnCashTotal(BuyUnit type, int qty)
	{
		string propKey = "PaidMoneyEARNTotal";
		if(type == BuyUnit.Coins) propKey = "PaidMoneyEARNCoinsTotal";
		
		
		string paidMoneyEARNTotalStr = Manager.UserProfileManager.GetKeyPairConfig(propKey);
		float paidMoneyEARNTotal = (paidMoneyEARNTotalStr == null ? 0 : float.Parse(paidMoneyEARNTotalStr));
				
		paidMoneyEARNTotal += qty;
		
		Manager.UserProfileManager.AddKeyPairConfig(propKey, paidMoneyEARNTotal.ToString());
	}
	
	
	
	/// <summary>
	/// After closing the loading popup and reporting the failure with its reason, only the Google
	/// store shows an error popup; any other store returns without one.
	/// </summary>
	public void onPurchaseFailed(string itemName, string failReason){
		Debug.Log(">>>> onPurchaseFailed: " + itemName + " fail Reason:"+failReason);
		
		if(loadingPopup != null)
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		else
			Manager.PopupManager.ForceHidePopup(PopupType.Small);
		
		int stageId = Manager.DungeonConfig.GetStageLevel(
			Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		
		Hashtable param = new Hashtable();
		param.Add("ItemName", itemName);
		param.Add("Stage", stageId);
		param.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		param.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		param.Add("Reason", failReason);
		AppEvents.Report("[Shop] Buy package Fail" , param);
		
		Localization localize = Localization.instance;
		string errorMsg = string.Empty;
		
		// Compares the store setting with the enum member's name, so CurrentStore must hold
		// exactly "Google" for this branch to run.
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
		{
			errorMsg = string.Format(localize.Get("txt_IAPFailedMsgGoogle"), itemName);
		}
		else // Apple
		{
			return;
		}
		
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", localize.Get("txt_IAPFailedTitle"));
		attributes.Add("Message", errorMsg);
		attributes.Add("PopupIcon", "icon_caution");
		attributes.Add("OKButtonLabel"," ");
		attributes.Add("CancelButtonVisible","False");
		attributes.Add("CloseButtonVisible","false");
		string id = ((int)PopupType.Message).ToString();
		Definition definition = new Definition(id);
		definition.AttributeMap = attributes;
		Manager.PopupManager.ShowPopup(null, definition);
	}

	/// <summary>
	/// Works like the failure handler but shows no popup: it closes the loading popup and reports
	/// the cancel event with stage and hero.
	/// </summary>
	public void onPurchaseCancelled(string itemName){
		
		if(loadingPopup != null)
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		else
			Manager.PopupManager.ForceHidePopup(PopupType.Small);
		
		int stageId = Manager.DungeonConfig.GetStageLevel(
			Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
			Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		
		Hashtable param = new Hashtable();
		param.Add("ItemName", itemName);
		param.Add("Stage", stageId);
		param.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		param.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.Report("[Shop] Buy package Cancel", param);
		Debug.Log(">>>> onPurchaseCancelled: " + itemName);
	}
	
	public void QueryProducts()
	{
		VirtualStore.QueryProducts(new string[]{});
	}
	#endregion
}
