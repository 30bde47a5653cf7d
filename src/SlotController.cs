/*
 * Builds and lays out a row of Slot objects and keeps emptySlotCount equal to the number of slots
 * without a definition: AddSlots sets it, AddToEmptySlot decreases it and ClearSlot increases it.
 * Every slot's click goes through HandlerSlotClicked to the single clickHandler, so replacing the
 * handler in AddSlots redirects all slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotController : MonoBehaviour {
  private const float PANEL_WIDTH = 640;

  public Slot.ClickSlotHandler clickHandler;

  [SerializeField] private Transform slotGroup;

  [SerializeField] private Slot slotPrefab;

  public List<Slot> slotList;

  public int emptySlotCount;

  private void Start() {
    slotList = new List<Slot>();
  }

  public void AddSlots(List<Definition> defList, Slot.ClickSlotHandler clickDelegate) {
    clickHandler = clickDelegate;
    RemoveAllSlots();

    emptySlotCount = defList.Count;

    var cellCount = defList.Count;
    // Padding grows by 30 for each slot under four and the remaining width is split evenly.
    // Example: two slots give padding 90 and width 230, centred at x = -115 and 115.
    var padding = 30f + (4 - cellCount) * 30;
    var cellWidth = (PANEL_WIDTH - padding * 2) / cellCount;

    for (var i = 0; i < cellCount; i++) {
      var newCell = Instantiate(slotPrefab) as Slot;
      // Slot ids equal their list index, which AddToEmptySlot relies on when indexing slotList.
      newCell.SetupSlot(defList[i], i, HandlerSlotClicked);
      if (newCell.Def != null) {
        emptySlotCount--;
      }

      var trans = newCell.gameObject.transform;
      trans.parent = slotGroup;
      trans.localScale = Vector3.one;
      trans.localPosition = new Vector3(cellWidth * (i + 0.5f) - PANEL_WIDTH / 2 + padding, 0, 0);

      slotList.Add(newCell);
    }
  }

  public void RemoveAllSlots() {
    foreach (var slot in slotList) {
      Destroy(slot.gameObject);
    }
    slotList.Clear();
  }

  public void RemoveSlotsWithAnimation() {
  }

  private void RemoveSlotsAnimationEnd() {
  }

  public int FindEmptySlot() {
    foreach (var slot in slotList) {
      if (slot.Def == null) {
        return slot.slotId;
      }
    }
    return -1;
  }

  public void LockAllCells(bool isLock) {
    foreach (var slot in slotList) {
      slot.LockSlot(isLock);
    }
  }

  public void ClearSlot(Slot target) {
    if (target.ClearSlot()) {
      emptySlotCount++;
    }
  }

  /// <summary>
  /// Returns false if the definition is already in any slot or no slot is empty; the scan continues
  /// past the first empty slot so a duplicate later in the row is still found.
  /// </summary>
  public bool AddToEmptySlot(Definition def) {
    var emptyIndex = -1;
    foreach (var slot in slotList) {
      if (slot.Def == def) {
        return false;
      }
      if (slot.Def == null && emptyIndex == -1) {
        emptyIndex = slot.slotId;
      }
    }

    if (emptyIndex != -1) {
      slotList[emptyIndex].SetupSlot(def);
      emptySlotCount--;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Keys come in slot order with empty slots skipped, e.g. slots [A, empty, B] give [A.Key,
  /// B.Key].
  /// </summary>
  public List<string> GetSelectedSlotKeyList() {
    var keyList = new List<string>();
    for (var i = 0; i < slotList.Count; i++) {
      if (slotList[i].Def != null) {
        keyList.Add(slotList[i].Def.Key);
      }
    }
    return keyList;
  }

  private void HandlerSlotClicked(Slot sender) {
    if (clickHandler != null) {
      clickHandler(sender);
    }
  }
}
