/*
 * Shows the shop: a ring of buyable gem or coin packages, an optional limited-time special
 * package, a free-currency offers button and the shop's own background music. SetupPopUp only
 * records the handler and places the special package. SetupPackage must then be called with the
 * currency to lay out the packages. Show and Hide run a bounce tween. FinishShow swaps in the shop
 * music, and FinishHide plays the earlier track again after destroying the popup object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPopup : PopupController {

	[SerializeField]
	UISprite screenPlane;
	[SerializeField]
	UISprite freeCoinsBtn;
	[SerializeField]
	UISysFontLabel freeCoinsLable;
	[SerializeField]
	TweenScaleWithBounce animationObject;

	[SerializeField]
	Transform package;
	[SerializeField]
	ShopPackage shopPackage;
	[SerializeField]
	ShopPackage shopSpecialPackage;
	[SerializeField]
	AudioClip audioClip;
	[SerializeField]
	SpecialPackageSlot spPackageSlot;

	AudioSource playingClip;

	bool hasSpecialPackage;

	public override PopupType GetPopupType() {
		return PopupType.Shop;
	}

	/// <summary>
	/// On Android the back key maps to KeyCode.Escape, and releasing it closes the shop.
	/// </summary>
	void Update () {
		if(Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyUp(KeyCode.Escape)) {
				ClosePressed();
			}
		}
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
		// Passes null for both the configuration and the definition; the three-argument form reads
		// neither.
		SetupPopUp(pHandler, null, null);
	}

	public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef) {
		responseHandler = pHandler;

		hasSpecialPackage = SetupSpecialPackage(PackageConfiguration.PackageType.LimitedTime);


		isReady = true;
	}

	public void SetupPackage(BuyUnit pUnit) {

		// When a special package is present, the parent of the package ring is shifted 116 units
		// to the left.
		if(hasSpecialPackage) {
			package.parent.localPosition = new Vector3(-116f, 0, 0);
		}
		ShopPackage shopPackage;
		List<string> packageList = new List<string>();

		Debug.Log ("ShopPopup : SetupPackage - " + pUnit);
		System.Collections.ArrayList pList;
		if(pUnit == BuyUnit.Gems) {
			pList = Manager.PackageConfig.GetGemPackageList();
		} else {
			pList = Manager.PackageConfig.GetCoinPackageList();
		}
		Debug.Log ("ShopPopup : packageList Count - " + packageList.Count);
		foreach(Definition def in pList) {
			packageList.Add(def.Key);
			Debug.Log ("ShopPackage - " + packageList[packageList.Count - 1]);
		}

		// Packages sit on a circle of radius 200 at 60 degree steps, starting at the top. Index 0
		// is at (0, 200), index 1 at about (173, 100) and index 2 at (173, -100). z is 1 because
		// the vector starts from Vector3.one.
		float radius = 200.0f;
		float angle = (2 * Mathf.PI) / 6;
		Vector2 paddingCenter = Vector2.zero;
		int index = 0;
		foreach(string packageKey in packageList) 
		{
			shopPackage = (ShopPackage)Instantiate(this.shopPackage);
			Transform newTrans = shopPackage.gameObject.transform;
			newTrans.parent = package;
			newTrans.localScale = Vector3.one;
			Vector3 newPosition = Vector3.one;
			newPosition.x = paddingCenter.x + radius * Mathf.Sin((angle) * index);
			newPosition.y = paddingCenter.y + radius * Mathf.Cos((angle) * index);
			newTrans.localPosition = newPosition;

			shopPackage.SetupPackage(packageKey);
			UIPanel panel = shopPackage.GetComponent<UIPanel>();
			// The copy's own UIPanel is removed so that its widgets are gathered by the enclosing
			// panel.
			if(panel) {
				Destroy(panel);
			}
			index++;
			
		}
		// With no offers available, the free-coins button is hidden and its parent's collider is
		// turned off, so the button cannot be tapped.
		if(!Manager.M3Wrapper.HasOffers()) {
			freeCoinsBtn.enabled = false;
			freeCoinsLable.enabled = false;
			freeCoinsBtn.transform.parent.collider.enabled = false;
		}
		isReady = true;
	}

	/// <summary>
	/// Returns true when a special package was placed. For LimitedTime, the first definition whose
	/// retentionPeriod, in hours, is at least the hours since install wins. Example: installed 30 h
	/// ago with periods 24 then 48, the 48 entry is shown. If none qualifies, the slot's children
	/// are deactivated. An empty list, or any other type, returns false without touching the slot.
	/// </summary>
	public bool SetupSpecialPackage(PackageConfiguration.PackageType packageType) {
		System.Collections.ArrayList pList = Manager.PackageConfig.GetPackageListByType(packageType);
		Debug.Log ("SetupSpecialPackage " + packageType + " Count:" + pList.Count);
		if(pList.Count < 1) {
			return false;
		}
		if(packageType == PackageConfiguration.PackageType.LimitedTime) {
			double totalHour = Manager.InstalledTimeSpan.TotalHours;
			foreach(Definition def in pList) {
				Debug.Log ("ShopPackage - " + def.Key);
				int period = int.Parse(def.GetAttributeValue("retentionPeriod"));
				if(period >= totalHour) {
					spPackageSlot.SetupSpecialPackage((ShopPackage)Instantiate(shopSpecialPackage), def);
					return true;
				}	
			}
			Radical.DeactivateChildren(spPackageSlot);
		}
		return false;
	}

	public override void Show() {
		screenPlane.enabled = true;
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

	/// <summary>
	/// Swaps audioClip with SoundControl.BgmSound, so FinishHide plays that earlier track again. If
	/// that track was null, audioClip becomes null and nothing is replayed.
	/// </summary>
	public override void FinishShow () {
		screenPlane.enabled = true;
		base.FinishShow();
		if(audioClip) {
			AudioClip previousBgm = Manager.Audio.SoundControl.BgmSound;
			Manager.Audio.PlayBackgroundMusic(audioClip);
			audioClip = previousBgm;
		}
	}

	public override void FinishHide() {
		GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.active = false;
		base.FinishHide();
		// Destroy takes effect at the end of the frame, so the music restore below still runs.
		Destroy(this.gameObject);
		if(audioClip) {
			Manager.Audio.PlayBackgroundMusic(audioClip);
		}
	}

	
	public void FreeGemPressed() {
		Debug.Log("on FreeGemPressed!!!");
		Manager.M3Wrapper.ShowOffers();
	}

}
