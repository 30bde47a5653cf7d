/*
 * Fills a prefab-built message popup from a Definition's string attributes, then runs its show and
 * hide cycle. SetupPopUp reads optional keys one at a time. A missing key leaves the prefab's own
 * text, sprite, position or visibility as it is, and isReady is set at the end. Show and Hide play
 * the same scale tween forward or in reverse and name the callback it must invoke on this object;
 * with no tween they call that callback directly. FinishHide destroys the object, so each instance
 * is shown only once, and the Pressed overrides drop clicks from inactive buttons.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class MessagePopup : PopupController 
{
	[SerializeField] private UISprite screenPlane;
	[SerializeField] private UISprite icon;
	
	[SerializeField] private UISysFontLabel title;
	[SerializeField] private UISysFontLabel message;
	
	[SerializeField] private UISprite image;
	[SerializeField] private UISprite imageBG;
	[SerializeField] private UISysFontLabel imageText;
	
	[SerializeField] private UISprite banner;
	[SerializeField] private UISysFontLabel bannerText;
	
	[SerializeField] private UIImageButton okButton;
	[SerializeField] private UIImageButton cancelButton;
	[SerializeField] private UIImageButton closeButton;
	
	[SerializeField] private TweenScaleWithBounce animationObject;
	
	/// <summary>
	/// Set only by the two-argument SetupPopUp; the three-argument overload leaves it untouched.
	/// </summary>
	Definition def;
	Configuration config;
	[SerializeField] private PopupType popupType = PopupType.Message;
	
	public override PopupType GetPopupType() { return popupType; }
	
	/// <summary>
	/// Each key is tested with AttributeMap[key] != null before it is read, and each widget step
	/// runs only when that serialized reference is assigned. Position values are "x,y" strings:
	/// "120,-40" becomes (120, -40) at the depth constant for that widget. A string that does not
	/// split into exactly two parts is ignored, while a non-numeric part makes float.Parse throw.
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
				// Without PopupIcon the icon sprite is disabled, but PopupIconPosition below can
				// still move it.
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
			
			// Only a value that bool.Parse reads as false hides the title, and it deactivates the
			// title's parent object along with everything else under that parent.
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
			
			// Only the first part becomes the font size, so "24,24" sets 24, and a single value
			// such as "24" is ignored because it does not split into two parts.
			if(pDef.AttributeMap["MessageScale"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("MessageScale").Split(',');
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
				// Pivot and alignment names are matched ignoring case; a name that is not a member
				// of the enum makes Enum.Parse throw.
				UIWidget.Pivot pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot) , pDef.GetAttributeValue("MessagePivot"), true);
				message.pivot = pivot;
			}
			
			if(pDef.AttributeMap["MessageAlign"] != null)
			{
				SysFont.Alignment align = (SysFont.Alignment)System.Enum.Parse(typeof(SysFont.Alignment) , pDef.GetAttributeValue("MessageAlign"), true);
				message.Alignment = align;
			}
			
		}
		
		if(image != null)
		{
			if(pDef.AttributeMap["Image"] != null)
			{
				image.spriteName = pDef.GetAttributeValue("Image");
				image.MakePixelPerfect();
				// The image and its background are enabled only here, so ImageScale or
				// ImagePosition given without Image move sprites whose enabled state stays as the
				// prefab set it.
				image.enabled = true;
				if(imageBG)
				{
					imageBG.enabled = true;
				}
			}
			
			if(pDef.AttributeMap["ImageScale"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("ImageScale").Split(',');
				if(txtPos.Length == 2)
				{
					image.transform.localScale = new Vector3( float.Parse(txtPos[0]),float.Parse(txtPos[1]),1);
				}
			}
			
			if(pDef.AttributeMap["ImagePosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("ImagePosition").Split(',');
				if(txtPos.Length == 2)
				{
					// ImagePosition moves the background, if the prefab has one, to the same x,y
					// behind the image; ImageBGPosition, applied after it, can then offset the
					// background on its own.
					image.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_POSITION_Z);
					if(imageBG)
					{
						imageBG.transform.localPosition = 
								new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_BACKGROUND_Z);
					}
				}
			}
			
			if(imageBG && pDef.AttributeMap["ImageBGPosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("ImageBGPosition").Split(',');
				if(txtPos.Length == 2)
				{
					imageBG.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_BACKGROUND_Z);
				}
			}
		
			if(pDef.AttributeMap["ImageText"] != null)
			{
				imageText.Text = pDef.GetAttributeValue("ImageText");
				imageText.enabled = true;
			}
			
			if(pDef.AttributeMap["ImageTextPosition"] != null)
			{
				string[] txtPos = pDef.GetAttributeValue("ImageTextPosition").Split(',');
				if(txtPos.Length == 2)
				{
					imageText.transform.localPosition = 
							new Vector3(float.Parse(txtPos[0]),float.Parse(txtPos[1]),WINDOW_MESSAGE_POSITION_Z);
				}
			}
		}
		
		if(banner != null)
		{
			// The banner shows only when BannerVisible parses as true; a missing or false value
			// disables both the banner sprite and its text.
			if(pDef.AttributeMap["BannerVisible"] != null && bool.Parse((string)pDef.AttributeMap["BannerVisible"]))
			{
				
				if(pDef.AttributeMap["Banner"] != null)
				{
					Debug.Log("Banner :" + pDef.GetAttributeValue("Banner"));
					
					banner.spriteName = pDef.GetAttributeValue("Banner");
					banner.MakePixelPerfect();
					banner.enabled = true;
				}
			
				if(pDef.AttributeMap["BannerText"] != null)
				{
					bannerText.Text = pDef.GetAttributeValue("BannerText");
					bannerText.enabled = true;
				}
			}
			else
			{
				banner.enabled = false;
				bannerText.enabled = false;
			}
		}
		
		
		if(okButton != null)
		{
			// With an OK label the OK button is centred, and the cancel button's object is kept
			// active with its target disabled. The cancel block below runs afterwards and switches
			// to a two-button layout when CancelButtonLabel is also present.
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
			// This runs after the OK block, so it overrides any OK position set there,
			// OKButtonPosition included: OK moves to (240, 28) and Cancel to (-242, 28).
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
			
			// The visibility flag is applied after the label step, so a false value deactivates
			// the button even though the label step has just activated it.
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
		
		isReady = true;
	}
	
	/// <summary>
	/// Fixed layout at y = -168 that fills only the title, the message and the button arrangement.
	/// A lone OK label puts OK at (0, -168) with the close button shown. A cancel label, checked
	/// afterwards, places Cancel at x -75 and OK at x 75 and hides the close button.
	/// </summary>
	public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
	{
		responseHandler = pHandler;
		
		if(pDef.AttributeMap["Title"] != null)
		{
			title.Text = pDef.GetAttributeValue("Title");
		}
		
		if(pDef.AttributeMap["Message"] != null)
		{
			message.Text = pDef.GetAttributeValue("Message");
		}
		
		if(pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
		{
			okButton.transform.localPosition = new Vector3(0f,-168f,WINDOW_PARENT_POSITION_Z);
			
			closeButton.target.enabled = true;
			closeButton.gameObject.active = true;
			
			cancelButton.target.enabled = false;
			cancelButton.gameObject.active = true;
			
		}
		
		if(pDef.AttributeMap["CancelButtonLabel"] != null)
		{
			cancelButton.transform.localPosition = new Vector3(-75f,-168f,WINDOW_PARENT_POSITION_Z);
			okButton.transform.localPosition = new Vector3(75f,-168f,WINDOW_PARENT_POSITION_Z);
			
			closeButton.target.enabled = false;
			closeButton.gameObject.active = false;
			
			cancelButton.target.enabled = true;
			cancelButton.gameObject.active = true;
			
		}
		
		isReady = true;
	}	
	
	/// <summary>
	/// isReady stays false until the tween's end callback runs. The tween is pointed at this
	/// object, given the callback name, reset, and then enabled, which starts it.
	/// </summary>
	public override void Show() 
	{
		GetComponent<UIPanel>().enabled = true;
		screenPlane.enabled = true;
		screenPlane.gameObject.active = true;
		isShowing = true;
		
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
	
	/// <summary>
	/// The screen plane's sprite is disabled at once, but its object is deactivated only in
	/// FinishHide, after the reverse tween ends.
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
	/// After the base handling the popup's whole object is destroyed, so a new instance is needed
	/// to show it again.
	/// </summary>
	public override void FinishHide()
	{
		GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.active =false;
		
		base.FinishHide();
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// A press is dropped while the OK button's object is inactive, for example after
	/// OKButtonVisible is false. With no OK button assigned, the press goes straight to the base
	/// class.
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
