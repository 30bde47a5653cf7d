/*
 * Builds a message or reward popup from a Definition's string attributes and animates it in and
 * out. SetupPopUp reads optional keys from pDef.AttributeMap to fill labels, place widgets,
 * arrange up to three buttons and spawn one item prefab per rewarded item, then sets isReady. Show
 * and Hide drive a bounce tween, and the tween's finish callback leads on to FinishShow or
 * FinishHide; without a tween those callbacks run at once. FinishHide destroys the popup's
 * GameObject, so each instance is shown once.
 */
using UnityEngine;

public class RewardPopup : PopupController {
	/// <summary>
	/// Its value is a run of "sprite,qty" entries, each ended by ';', for example
	/// "gem,5;coin,100;". The loop at the end of SetupPopUp parses it.
	/// </summary>
	public const string KEY_REWARDED_ITEM = "RewardedItem";
	public const int INDEX_REWARD_ICON = 0;
	public const int INDEX_REWARD_QTY = 1;

	[SerializeField]
	UISprite screenPlane;
	[SerializeField]
	UISprite icon;
	[SerializeField]
	UILabel title;
	[SerializeField]
	UILabel message;
	[SerializeField]
	UILabel bottomMessage;
	[SerializeField]
	UILabel okButtonLabel;
	[SerializeField]
	UILabel cancelButtonLabel;
	[SerializeField]
	UIImageButton okButton;
	[SerializeField]
	UIImageButton cancelButton;
	[SerializeField]
	UIImageButton closeButton;
	[SerializeField]
	Transform itemPanel;
	[SerializeField]
	GameObject itemPrefab;
	[SerializeField]
	TweenScaleWithBounce animationObject;

	Definition def;
	Configuration config;

	/// <summary>
	/// Horizontal span, in panel units, over which the rewarded item icons are spread. It is
	/// divided with integer arithmetic.
	/// </summary>
	int ITEM_PANEL_WIDTH = 350;

	[SerializeField]
	PopupType popupType = PopupType.Message;

	public override PopupType GetPopupType() {
		return popupType;
	}

	/// <summary>
	/// Every key is optional: a missing key reads as null from the Hashtable and leaves the
	/// prefab's setup as it is. Position values are "x,y" strings, and any other count of parts is
	/// ignored. Text that is not a number makes float.Parse throw, which stops setup before isReady
	/// is set.
	/// </summary>
	public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {

		responseHandler = pHandler;
		def = pDef;
		if( pDef.AttributeMap[ "PopupPosition" ] != null ) {
			string[] split = pDef.GetAttributeValue( "PopupPosition" ).Split( new char[]{','} );
			if( split.Length == 2 ) {
				animationObject.transform.localPosition = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), WINDOW_POSITION_Z );
			}
		}
		if( icon != null ) {
			// Without PopupIcon the icon sprite is hidden. MakePixelPerfect resizes the sprite to
			// the native size of the new sprite.
			if( pDef.AttributeMap[ "PopupIcon" ] != null ) {
				icon.spriteName = pDef.GetAttributeValue( "PopupIcon" );
				icon.MakePixelPerfect();
			} else {
				icon.enabled = false;
			}

			if( pDef.AttributeMap[ "PopupIconPosition" ] != null ) {
				string[] split = pDef.GetAttributeValue( "PopupIconPosition" ).Split( new char[]{','} );
				if( split.Length == 2 ) {
					icon.transform.localPosition = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), -1.0f );
				}
			}
		}
		if( title ) {
			if( pDef.AttributeMap[ "Title" ] != null ) {
				title.text = pDef.GetAttributeValue( "Title" );
			} 
			if( pDef.AttributeMap[ "TitlePosition" ] != null ) {
				string[] split = pDef.GetAttributeValue( "TitlePosition" ).Split( new char[]{','} );
				if( split.Length == 2 ) {
					title.transform.localPosition = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), WINDOW_MESSAGE_POSITION_Z );
				}
			}
		}
		if( message ) {
			if( pDef.AttributeMap[ "Message" ] != null ) {
				message.text = pDef.GetAttributeValue( "Message" );
			}
			if( pDef.AttributeMap[ "MessagePosition" ] != null ) {
				string[] split = pDef.GetAttributeValue( "MessagePosition" ).Split( new char[]{','} );
				if( split.Length == 2 ) {
					message.transform.localPosition = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), WINDOW_MESSAGE_POSITION_Z );
				}
			}
			if( pDef.AttributeMap[ "MessageScale" ] != null ) {
				string[] split = pDef.GetAttributeValue( "MessageScale" ).Split( new char[]{','} );
				if( split.Length == 2 ) {
					message.transform.localScale = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), 1.0f );
				}
			}
			if( pDef.AttributeMap[ "MessageLineWidth" ] != null ) {
				int lineWidth = int.Parse( pDef.GetAttributeValue( "MessageLineWidth" ) );
				message.lineWidth = lineWidth;
			}
			if( pDef.AttributeMap[ "MessagePivot" ] != null ) {
				// Enum.Parse runs with ignoreCase true, so "left" and "Left" both match a Pivot
				// name. An unknown name throws.
				UIWidget.Pivot pivot = (UIWidget.Pivot)System.Enum.Parse( typeof(UIWidget.Pivot), pDef.GetAttributeValue( "MessagePivot" ), true );
				message.pivot = pivot;
			}
		}

		if( bottomMessage && pDef.AttributeMap [ "BottomMessage" ] != null ) {
			Debug.Log (pDef.GetAttributeValue( "BottomMessage" ));
			bottomMessage.text = pDef.GetAttributeValue( "BottomMessage" );

		}
		if( okButton != null ) {
			// An OK label centres the OK button. It also keeps the cancel button active, but with
			// its target disabled and a blank label.
			if( pDef.AttributeMap[ KEY_OK_BTN_LABEL ] != null ) {
				okButtonLabel.text = pDef.GetAttributeValue( KEY_OK_BTN_LABEL );
				okButton.transform.localPosition = Vector3.zero;
				if( cancelButton != null ) {
					cancelButton.target.enabled = false;
					cancelButton.gameObject.active = true;
					cancelButtonLabel.text = " ";
				}
			}
			// Any OKButtonVisible entry blanks the OK label, whatever its value, including text
			// set just above.
			if( pDef.AttributeMap[ "OKButtonVisible" ] != null ) {
				bool visible = bool.Parse( ( string )pDef.AttributeMap[ "OKButtonVisible" ] );
				okButton.target.enabled = visible;
				okButton.gameObject.active = visible;
				okButtonLabel.text = " ";
			}
			if( pDef.AttributeMap[ "OKButtonPosition" ] != null ) {
				string[] split = pDef.GetAttributeValue( "OKButtonPosition" ).Split( new char[]{','} );
				if( split.Length == 2 ) {
					okButton.transform.localPosition = new Vector3( float.Parse( split[ 0 ] ), float.Parse( split[ 1 ] ), WINDOW_PARENT_POSITION_Z );
				}
			}
		}
		if( cancelButton != null ) {
			// A cancel label switches to the two-button layout, OK (if the prefab has one) at x 120
			// and cancel at x -120.
			if( pDef.AttributeMap[ "CancelButtonLabel" ] != null ) {
				cancelButton.target.enabled = true;
				cancelButton.gameObject.active = true;
				cancelButtonLabel.text = pDef.GetAttributeValue( "CancelButtonLabel" );
				if( okButton != null ) {
					okButton.transform.localPosition = new Vector3( 120.0f, 0, 0 );
				}
				cancelButton.transform.localPosition = new Vector3( -120.0f, 0, 0 );
			}
			// This runs after the CancelButtonLabel step, so it overrides that step's visibility
			// and blanks the label text it set.
			if( pDef.AttributeMap[ "CancelButtonVisible" ] != null ) {
				bool visible = bool.Parse( ( string )pDef.AttributeMap[ "CancelButtonVisible" ] );
				cancelButton.target.enabled = visible;
				cancelButton.gameObject.active = visible;
				cancelButtonLabel.text = " ";
			}

		}
		if( closeButton != null ) {
			if( pDef.AttributeMap[ "CloseButtonVisible" ] != null ) {
				bool visible = bool.Parse( ( string )pDef.AttributeMap[ "CloseButtonVisible" ] );
				closeButton.target.enabled = visible;
				closeButton.gameObject.active = visible;
			}
		}
		// Worked example: "a,3;b,5;c,1;" splits into four parts, the last one empty. The loop
		// takes the first three. Spacing is 350 / (4 - 2) = 175, so x is 0*175 - 175 = -175, then
		// 0, then 175.
		if( pDef.AttributeMap[ KEY_REWARDED_ITEM ] != null ) {
			string[] items = pDef.GetAttributeValue( KEY_REWARDED_ITEM ).Split( new char[] { ';' } );
			// The loop stops before the last part, so only entries followed by ';' are shown. A
			// part without exactly one comma is skipped but still takes up its index slot in the
			// spacing.
			for( int i = 0; i < items.Length - 1; i++ ) {
				string[] item = items[ i ].Split( new char[]{ ',' } );
				if( item.Length == 2 ) { 
					GameObject go = ( GameObject )Instantiate( itemPrefab );
					UISprite itemIcon = go.GetComponentInChildren<UISprite>();
					itemIcon.spriteName = item[ 0 ];
					UILabel qty = go.GetComponentInChildren<UILabel>();
					qty.text = "x " + item[ 1 ];
					go.transform.parent = itemPanel;
					go.transform.localScale = Vector3.one;
					Vector3 pos = Vector3.zero;
					if( items.Length > 2 ) {
						pos.x = i * ( ITEM_PANEL_WIDTH / ( items.Length - 2 ) ) - ITEM_PANEL_WIDTH / 2;
					} else {
						// A single entry ("a,3;" gives two parts) is centred at x 0, which also
						// avoids dividing by zero.
						pos.x = 0;
					}
					go.transform.localPosition = pos;
				}
			}
		}

		isReady = true;
	}

	/// <summary>
	/// The screen plane is activated but left invisible while the tween plays; FinishShow turns it
	/// on. isReady is cleared when the animation starts.
	/// </summary>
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

	/// <summary>
	/// Plays the same tween in reverse. When it is done, the tween calls OnHideAnimationEnd by name
	/// on this GameObject.
	/// </summary>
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

	/// <summary>
	/// Disables the panel and the plane before base.FinishHide, then destroys the whole popup
	/// object. A new instance is needed for the next show.
	/// </summary>
	public override void FinishHide() {
		GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.active = false;
		base.FinishHide();
		Destroy (this.gameObject);
	}
}
