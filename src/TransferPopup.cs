/*
 * Lets the player convert gems into coins. SetupPopUp places one TransferPackage per coin package
 * on a ring and hooks each one to TransferPressed. TransferPressed spends the gems through
 * M3Wrapper, refreshes the coin display and plays floating "- gems" and "+ coins" text tweens.
 * Without enough gems it instead opens a message popup whose confirm answer opens the shop.
 * GetGemsPressed closes this popup, and FinishHide opens the shop once the close animation is
 * over.
 */
using UnityEngine;
using System.Collections;

public class TransferPopup : PopupController {

	[SerializeField]
	UISprite screenPlane;
	[SerializeField]
	UISysFontLabel title;
	[SerializeField]
	UIImageButton closeButton;
	[SerializeField]
	TweenScaleWithBounce animationObject;
	[SerializeField]
	UISysFontLabel transferCoinEffect;
	[SerializeField]
	UISysFontLabel transferGemEffect;
	[SerializeField]
	CoinInfo coinInfo;
	[SerializeField]
	TransferPackage transferPackage;
	[SerializeField]
	Transform package;

	Vector3 initCoinPos;
	Vector3 initGemPos;
	TweenPosition tweenTransferCoinPos;
	TweenPosition tweenTransferGemPos;
	TweenColor tweenTransferCoinColor;
	TweenColor tweenTransferGemColor;

	Definition def;
	Configuration config;
	bool moreGemsPressed;
	/// <summary>
	/// These defaults hold until TransferPressed copies in the values of the pressed package.
	/// </summary>
	int transferGemNum = 1;
	int transferCoinsNum = 100;

	public override PopupType GetPopupType() {
		return PopupType.Transfer;
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
		responseHandler = pHandler;
		def = pDef;
		Localization loc = Localization.instance;


		TransferPackage newTransferPackage;
		System.Collections.ArrayList pList = Manager.PackageConfig.GetCoinPackageList();
		
		float radius = 200.0f;
		float angle = (2 * Mathf.PI) / 6;
		Vector2 paddingCenter = Vector2.zero;
		int index = 0;
		// The ring is the same as the shop's: radius 200, 60 degree steps, index 0 at (0, 200) and
		// z 1. Inside the loop, the loop variable def hides the def field, which keeps pDef.
		foreach(Definition def in pList) 
		{
			newTransferPackage = (TransferPackage)Instantiate(transferPackage);
			Transform newTrans = newTransferPackage.gameObject.transform;
			newTrans.parent = package;
			newTrans.localScale = Vector3.one;

			Vector3 newPosition = Vector3.one;
			newPosition.x = paddingCenter.x + radius * Mathf.Sin((angle) * index);
			newPosition.y = paddingCenter.y + radius * Mathf.Cos((angle) * index);
			newTrans.localPosition = newPosition;
			
			newTransferPackage.SetupPackage(def, new TransferPackage.TransferHandler(TransferPressed));

			index++;
			
		}

		title.Text = loc.Get("txt_TransferTitle");
		// The tweens of the effect labels are cached here. TransferPressed uses them, so it must
		// not run before setup.
		tweenTransferCoinPos = transferCoinEffect.GetComponent<TweenPosition>();
		tweenTransferCoinColor = transferCoinEffect.GetComponent<TweenColor>();
		tweenTransferGemPos = transferGemEffect.GetComponent<TweenPosition>();
		tweenTransferGemColor = transferGemEffect.GetComponent<TweenColor>();
		transferCoinEffect.Text = string.Empty;
		transferGemEffect.Text = string.Empty;

		isReady = true;
	}

	/// <summary>
	/// Stores the handler and forwards to the two-argument form; the configuration is ignored.
	/// </summary>
	public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef) {
		responseHandler = pHandler;
		SetupPopUp(pHandler, pDef);

	}

	public override void Show() {
		GetComponent<UIPanel>().enabled = true;
		screenPlane.enabled = false;
		screenPlane.gameObject.active = true;
		isShowing = true;
		isReady = false;
		if( animationObject ) {
			animationObject.eventReceiver = gameObject;
			animationObject.callWhenFinished = "OnShowAnimationEnd";
			animationObject.reverseTween = false;
			animationObject.Reset();
			animationObject.enabled = true;
		} else {
			OnShowAnimationEnd();
		}
	}

	public override void Hide() {
		screenPlane.enabled = false;
		isReady = false;
		if( animationObject ) {
			animationObject.eventReceiver = gameObject;
			animationObject.callWhenFinished = "OnHideAnimationEnd";
			animationObject.reverseTween = true;
			animationObject.Reset();
			animationObject.enabled = true;
		} else {
			OnHideAnimationEnd();
		}
	}

	public override void FinishShow () {
		screenPlane.enabled = true;
		base.FinishShow();
	}

	public override void FinishHide() {
		GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.active = false;
		base.FinishHide();
		Destroy (this.gameObject);
		// This runs after the hide has finished, so the shop opens only once this popup is gone.
		// Destroy is deferred to the end of the frame, so this code still runs.
		if(moreGemsPressed) {
			Manager.PopupManager.ShowPopup(PopupType.Shop, null, null, null);
			moreGemsPressed = false;
		}

	}

	/// <summary>
	/// Close requests are ignored while the close button is inactive, so a hidden close button
	/// blocks both the button and closing from code.
	/// </summary>
	public override void ClosePressed() {
		if(!closeButton.gameObject.active) {
			return;
		}
		base.ClosePressed();
	}

	/// <summary>
	/// The flag is set even when ClosePressed returned early, so the shop opens at the next
	/// FinishHide.
	/// </summary>
	void GetGemsPressed() {
		ClosePressed();
		moreGemsPressed = true;
	
	}

	/// <summary>
	/// Starts the fade of both effect labels. TransferPressed leaves the color tweens reset and
	/// disabled, so the fade waits for this call.
	/// </summary>
	void EndCoinPosTransfer() {
		tweenTransferCoinColor.Reset();
		tweenTransferCoinColor.enabled = true;
		tweenTransferGemColor.Reset();
		tweenTransferGemColor.enabled = true;
	
	}

	void TransferPressed(int gemNum, int coinNum) {
		transferCoinsNum = coinNum;
		transferGemNum = gemNum;
		// A gem count of zero is treated like too few gems and leads to the warning popup.
		// Example: with 3 gems a 5 gem package fails; with 5 gems it succeeds.
		if((Manager.UserProfileManager.GetSelectedProfile().Gems >= transferGemNum) && (transferGemNum != 0)) {


			Manager.M3Wrapper.TransferGemToCoin(transferGemNum, transferCoinsNum);
			// The display is given the profile's gem and coin totals, read after the transfer
			// call.
			coinInfo.SetupCoinAnimation(Manager.UserProfileManager.GetSelectedProfile().Gems, Manager.UserProfileManager.GetSelectedProfile().Coins);
			
			transferGemEffect.Text = "- " + transferGemNum.ToString();
			transferCoinEffect.Text = "+ " + transferCoinsNum.ToString();
			
			tweenTransferCoinPos.Reset();
			tweenTransferCoinPos.enabled = true;
			tweenTransferGemPos.Reset();
			tweenTransferGemPos.enabled = true;
			
			tweenTransferCoinColor.Reset();
			tweenTransferCoinColor.enabled = false;
			tweenTransferGemColor.Reset();
			tweenTransferGemColor.enabled = false;

			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		} else {
			Localization loc = Localization.instance;
			System.Collections.Hashtable attributeMap = new System.Collections.Hashtable();
			attributeMap.Add ("Title", loc.Get ("txt_NotEnoughGemsTitle"));
			attributeMap.Add ("Message", loc.Get ("txt_NotEnoughGemsMsg"));
			attributeMap.Add ("PopupIcon", "icon_caution");
			attributeMap.Add (KEY_OK_BTN_LABEL, " ");
			attributeMap.Add ("CancelButtonLabel", " ");
			attributeMap.Add ("CloseButtonVisible", "false");
			// The definition key is the number of the Message popup type, written as a string.
			// Both button labels are blank and the close button is hidden.
			string confirmKey = ((int)PopupType.Message).ToString();
			Definition def = new Definition(confirmKey);
			def.AttributeMap = attributeMap;
			Manager.PopupManager.ShowPopup( new PopupHandler( ShopPopupResponse ), def );
		}
	}
	
	/// <summary>
	/// Only Confirm acts, by opening the shop; Cancel and Close do nothing further.
	/// </summary>
	void ShopPopupResponse(PopupResponse response) {
		switch( response ) {
		case PopupResponse.Confirm :
			Manager.PopupManager.ShowPopup( PopupType.Shop, null, null, null );
			break;
		case PopupResponse.Cancel : 			
			break;
		case PopupResponse.Close : 			
			break;

		}
	}
}
