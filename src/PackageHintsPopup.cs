/*
 * Fills a popup from a Definition's attributes the way the message popup does, and with a
 * NotEnoughAmount shortfall it also offers shop packages. BuyUnit picks the coin or gem package
 * list from Manager.PackageConfig. One slot shows the smallest package that covers the shortfall,
 * and a second slot shows a fixed entry of the same list. Releasing the purchase button in either
 * slot hides this popup through PopupManager. Show, Hide and FinishHide follow the same tween
 * cycle as the message popup, and FinishHide destroys the object.
 */
using UnityEngine;
using System.Collections.Generic; 
using System;
using System.Xml.Serialization;

public class PackageHintsPopup : PopupController 
{
	[SerializeField] private UISprite screenPlane;
	[SerializeField] private ShopPackage shopPackage;
	[SerializeField] private ShopPackage randomPackage;
	
	[SerializeField] private UISprite icon;
	
	[SerializeField] private UISysFontLabel title;
	[SerializeField] private UISysFontLabel message;
	
	[SerializeField] private UIImageButton okButton;
	[SerializeField] private UIImageButton cancelButton;
	[SerializeField] private UIImageButton closeButton;
	
	[SerializeField] private TweenScaleWithBounce animationObject;
	
	Definition def;
	Configuration config;
	[SerializeField] private PopupType popupType = PopupType.Message;
	
	public override PopupType GetPopupType() { return popupType; }

	/// <summary>
	/// Keys are optional and read only when present. "x,y" values are used only when they split
	/// into exactly two parts, and a bad number makes the parse throw. The button blocks run in
	/// order, so a CancelButtonLabel overrides any OK position set before it.
	/// </summary>
	public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
	{
		responseHandler = pHandler;
		def = pDef;

		if(pDef.AttributeMap["PopupPosition"] != null)
		{
			string[] txtPos = pDef.GetAttributeValue("PopupPosition").Split(',');
			if(txtPos.Length == 2)
			{
				animationObject.transform.localPosition = 
						new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_POSITION_Z);
			}
		}

		if(icon != null)
		{
			if(pDef.AttributeMap["PopupIcon"] != null)
			{
				icon.spriteName = pDef.GetAttributeValue("PopupIcon");
				icon.MakePixelPerfect();
			}
			else
			{
				icon.enabled = false;
			}
			
			if(pDef.AttributeMap["PopupIconPosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("PopupIconPosition").Split(',');
				if(txtPos.Length == 2)
				{
					icon.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),-1f);
				}
			}
		}
		
		if(title != null)
		{
			if(pDef.AttributeMap["Title"] != null)
			{
				title.Text = pDef.GetAttributeValue("Title");
			}
			
			if(pDef.AttributeMap["TitlePosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("TitlePosition").Split(',');
				if(txtPos.Length == 2)
				{
					title.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_POSITION_Z);
				}
			}
			
			// Only a value parsed as false hides the title, and it deactivates the title's whole
			// parent object.
			if(pDef.AttributeMap["TitleVisible"] != null && !bool.Parse((string)pDef.AttributeMap["TitleVisible"]))
			{
				title.transform.parent.gameObject.SetActive(false);
			}
		}
		
		if(message != null)
		{
			if(pDef.AttributeMap["Message"] != null)
			{
				message.Text = pDef.GetAttributeValue("Message");
			}
			
			if(pDef.AttributeMap["MessagePosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("MessagePosition").Split(',');
				if(txtPos.Length == 2)
				{
					message.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_POSITION_Z);
				}
			}
			
			if(pDef.AttributeMap["MessageScale"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("MessageScale").Split(',');
				// Only the first part is used, so "24,24" gives a font size of 24.
				if(txtPos.Length == 2)
				{
					message.FontSize = int.Parse(txtPos[0]);
				}
			}

			if(pDef.AttributeMap["MessageLineWidth"] != null)
			{
				var width = int.Parse(pDef.GetAttributeValue("MessageLineWidth"));
				message.MaxWidthPixels = width;
			}
			
			if(pDef.AttributeMap["MessagePivot"] != null)
			{
				UIWidget.Pivot pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot) , pDef.GetAttributeValue("MessagePivot"), true);
				message.pivot = pivot;
			}
		}
		
		if(okButton != null)
		{
			// The OK button is centred and the cancel object is kept active with its target
			// disabled, until a cancel label below changes the layout.
			if(pDef.AttributeMap[KEY_OK_BTN_LABEL] != null) 
			{
				okButton.transform.localPosition = Vector3.zero;
				
				if(cancelButton != null)
				{
					cancelButton.target.enabled = false;
					cancelButton.gameObject.active = true;
				}
			}
			
			if(pDef.AttributeMap["OKButtonVisible"] != null)
			{
				bool val = bool.Parse((string)pDef.AttributeMap["OKButtonVisible"]);
				okButton.gameObject.SetActive(val);
			}
			
			if(pDef.AttributeMap["OKButtonPosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("OKButtonPosition").Split(',');
				if(txtPos.Length == 2)
				{
					okButton.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_PARENT_POSITION_Z);
				}
			}
		}
		
		if(cancelButton != null)
		{
			// OK moves to (240, 28) and Cancel to (-242, 28), replacing any OKButtonPosition
			// applied above.
			if(pDef.AttributeMap["CancelButtonLabel"] != null)
			{
				cancelButton.target.enabled = true;
				cancelButton.gameObject.active = true;
				
				if(okButton != null)
				{
					okButton.transform.localPosition = new Vector3(240f,28f,WINDOW_PARENT_POSITION_Z);
				}
				cancelButton.transform.localPosition = new Vector3(-242f,28f,WINDOW_PARENT_POSITION_Z);
			}
			
			if(pDef.AttributeMap["CancelButtonVisible"] != null)
			{
				bool val = bool.Parse((string)pDef.AttributeMap["CancelButtonVisible"]);
				cancelButton.gameObject.SetActive(val);
			}
		}
		
		if(closeButton != null)
		{
			if(pDef.AttributeMap["CloseButtonVisible"] != null)
			{
				bool val = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
				closeButton.target.enabled = val;
				closeButton.gameObject.active = val;
			}
		}
		
		//Support Package Pop-up for hint
		if(pDef.AttributeMap["NotEnoughAmount"] != null)
		{
			// When NotEnoughAmount is present, BuyUnit is read alongside it and is expected to be
			// set as well.
			var notEnoughAmount = int.Parse((string)pDef.AttributeMap["NotEnoughAmount"]);
			// BuyUnit is parsed case-sensitively; any unit other than Coins uses the gem package
			// list.
			var unit = (BuyUnit) System.Enum.Parse(typeof(BuyUnit),(string)pDef.AttributeMap["BuyUnit"]);
			List<Definition> packageList = new List<Definition>();
			
			if(unit == BuyUnit.Coins)
			{
				packageList = Manager.PackageConfig.GetCoinPackageList().ArrayToList();
			}
			else
			{
				packageList = Manager.PackageConfig.GetGemPackageList().ArrayToList();
			}
			
			Definition exactPackage = null;
			// Starts as a large bound, so a package wins only when its surplus over the shortfall
			// is below 1000000.
			var residual = 1000000;
			foreach (Definition package in packageList)
			{
				var quantity = int.Parse(package.GetAttributeValue("quantity"));
				var diff = quantity - notEnoughAmount;
				
				// The smallest package that covers the shortfall wins: with a shortfall of 100 and
				// quantities 50, 100, 120 and 500, the one with 100 wins. On equal diffs the first
				// in the list is kept.
				if(diff >= 0 && diff < residual)
				{
					residual = diff;
					exactPackage = package;
				}
			}
			
			// If no package covers the shortfall, the shopPackage slot is left as it is in the
			// prefab.
			if(exactPackage != null)
			{
				shopPackage.SetupPackage(exactPackage.Key);
				// The handler is added with +=, so releasing this package's purchase button runs
				// onClickPurchase.
				shopPackage.PurchaseBtn.ReleaseHandler += onClickPurchase;
			}
			
			// The sixth entry of the chosen list fills the randomPackage slot, whatever the
			// shortfall is.
			var randomPack = packageList[5];
			
			if(randomPack != null)
			{
				randomPackage.SetupPackage(randomPack.Key);
				randomPackage.PurchaseBtn.ReleaseHandler += onClickPurchase;
			}
		}
		
		isReady = true;
	}
	
	/// <summary>
	/// Stores only the handler and marks the popup ready; the title, message and package slots keep
	/// their prefab state.
	/// </summary>
	public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
	{
		responseHandler = pHandler;
		isReady = true;
	}	
	
	public override void Show() 
	{
		GetComponent<UIPanel>().enabled = true;
		screenPlane.enabled = true;
		screenPlane.gameObject.active = true;
		isShowing = true;
		
		// isReady stays false until the tween calls OnShowAnimationEnd by name on this object, or
		// until the direct call when no tween is assigned.
		isReady = false;
		if(animationObject)
		{
			animationObject.eventReceiver = this.gameObject;
			animationObject.callWhenFinished = "OnShowAnimationEnd";
			animationObject.reverseTween = false;
			animationObject.Reset();
			animationObject.enabled = true;
		}
		else
		{
			OnShowAnimationEnd();
		}
	}
	
	//Shopping
	//->ReleaseHandler of buyButton
	public void onClickPurchase(GameObject sender)
	{
		Manager.PopupManager.HidePopup(showTicket);
	}
	
	/// <summary>
	/// The screen plane's sprite is disabled at once, and the tween then plays in reverse toward
	/// OnHideAnimationEnd.
	/// </summary>
	public override void Hide()
	{
		screenPlane.enabled = false;

		isReady = false;
		if(animationObject)
		{
			animationObject.eventReceiver = this.gameObject;
			animationObject.callWhenFinished = "OnHideAnimationEnd";
			animationObject.reverseTween = true;
			animationObject.Reset();
			animationObject.enabled = true;
		}
		else
		{
			OnHideAnimationEnd();
		}
	}

	public override void FinishShow()
	{
		screenPlane.enabled = true;
		base.FinishShow();
	}
	
	/// <summary>
	/// After the base handling the object is destroyed, so this popup instance is not reused.
	/// </summary>
	public override void FinishHide()
	{
		GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.active =false;
		
		base.FinishHide();
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// A press is dropped while the OK button's object is inactive; with no OK button assigned, it
	/// passes straight to the base class.
	/// </summary>
	public override void ConfirmPressed()
	{
		if(okButton != null && !okButton.gameObject.active)
		{
			return;
		}
		base.ConfirmPressed();
	}
	
	public override void CancelPressed()
	{
		if(cancelButton != null && !cancelButton.gameObject.active)
		{
			return;
		}
		base.CancelPressed();
	}
	
	public override void ClosePressed()
	{
		if(closeButton != null && !closeButton.gameObject.active)
		{
			return;
		}
		base.ClosePressed();
	}
}
