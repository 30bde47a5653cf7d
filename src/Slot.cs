/*
 * A single selection slot that holds one Definition, shows its icon with a cancel or lock sprite,
 * and passes clicks to its handler; SlotController creates, fills, locks and clears these.
 */
using UnityEngine;

public class Slot : MonoBehaviour {
  public delegate void ClickSlotHandler(Slot sender);

  public ClickSlotHandler clickHandler;

  [SerializeField] private UISprite cancel;
  [SerializeField] private UISprite icon;

  [SerializeField] private GameObject slotButton;

  private string BLANK_ICON_NAME = "icon_blank";

  private string CANCEL_ICON_NAME = "btn_NO_2";
  private Definition def;
  public bool clickable;
  [SerializeField] private Color blankColor = Color.white;
  public Animation animation;
  private string LOCK_ICON_NAME = "icon_lock";
  public int slotId = -1;

  public Definition Def {
    get { return def; }
    set { def = value; }
  }

  private void Start() {
    var button = slotButton.GetComponent<UIButtonEventDispatcher>();
    if (button != null) {
      button.ClickHandler += HandleSlotButtonClick;
    }
  }

  /// <summary>
  /// Reuses the slot's stored id and handler, so it has no effect until the three-argument overload
  /// has set a handler.
  /// </summary>
  public void SetupSlot(Definition def) {
    if (clickHandler != null) {
      SetupSlot(def, slotId, clickHandler);
    }
  }

  public void SetupSlot(Definition def, int slotId, ClickSlotHandler clickDelegate) {
    this.slotId = slotId;
    this.def = def;
    clickHandler = clickDelegate;

    if (def == null) {
      icon.enabled = false;
      cancel.enabled = false;
    } else {
      icon.spriteName = def.GetAttributeValue("icon");
      icon.enabled = true;
      cancel.spriteName = CANCEL_ICON_NAME;
      cancel.enabled = true;

      ActiveAnimation.Play(animation, AnimationOrTween.Direction.Forward);
    }
    // Setup always leaves the slot clickable, undoing an earlier lock.
    clickable = true;
  }

  /// <summary>
  /// Returns false for an already empty slot so callers count only slots that actually became
  /// empty.
  /// </summary>
  public bool ClearSlot() {
    Debug.Log("ClearSlot:" + slotId);
    if (def == null) {
      return false;
    }

    icon.enabled = false;
    cancel.enabled = false;
    def = null;

    return true;
  }

  /// <summary>
  /// Locking shows the lock sprite with zero rotation and blocks clicks; unlocking restores the
  /// cancel sprite.
  /// </summary>
  public void LockSlot(bool isLock) {
    clickable = !isLock;

    if (isLock) {
      cancel.spriteName = LOCK_ICON_NAME;
      cancel.transform.localEulerAngles = Vector3.zero;
    } else {
      cancel.spriteName = CANCEL_ICON_NAME;
    }
  }

  private void HandleSlotButtonClick(GameObject sender) {
    // Clicks on a locked or empty slot are ignored.
    if (!clickable) {
      return;
    }
    if (clickHandler != null && def != null) {
      clickHandler(this);
    }
  }
}
