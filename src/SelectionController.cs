/*
 * Runs a three-step pre-game picker that moves from allies to skills to items, filling a row of
 * slots from a table of choosable definitions. Start and each tab change rebuild the screen in one
 * order: ReloadSlot fills slots from the profile's saved keys, ReloadTable lists what can be
 * chosen, LockAllSelectedCell locks cells already slotted, and the whole table is locked if no
 * slot is empty. Clicking a cell fills the first empty slot and clicking a slot empties it, with
 * the slot controller's emptySlotCount deciding when the table locks or unlocks. A stage preset
 * can lock the ally or skill tab, which fixes the slot count, locks slots and table, and skips
 * saving that tab.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class SelectionController : MonoBehaviour {
  private const float COUNT_DOWN_LIMIT = 10;
  /// <summary>
  /// Chooses which config, profile key list, slot limit and preset key the reload and save methods
  /// use; Back and Next move it between tabs.
  /// </summary>
  public SelectionTab currentTab = SelectionTab.Ally;

  [SerializeField] private UISysFontLabel titleLabel;
  [SerializeField] private UISysFontLabel stageLabel;
  [SerializeField] private UILabel countDownMessage;

  [SerializeField] private SlotController slotController;

  [SerializeField] private Transform scrollPanel;
  [SerializeField] private Transform slidePanel;

  [SerializeField] private SelectTableController scrollTableController;
  [SerializeField] private SelectTableController slideTableController;
  /// <summary>
  /// Active table, set in Start to either the slide or the scroll table; every later cell lookup,
  /// lock and reload goes through this reference.
  /// </summary>
  [SerializeField] private SelectTableController tableController;

  [SerializeField] private UIButtonEventDispatcher backButtonDispatcher;
  [SerializeField] private UIButtonEventDispatcher nextButtonDispatcher;

  [SerializeField] private InfoPanel infoPanel;

  private UserProfile currentProfile;
  private LevelDefinition stageDef;

  private bool isCompleteCountDown;

  private void Start() {
    currentProfile = Manager.UserProfileManager.GetSelectedProfile();
    // The key is built from the enum name, so the Ally tab looks up "txt_SelectAlly".
    titleLabel.Text = Localization.instance.Get("txt_Select" + SelectionTab.GetName(typeof (SelectionTab), currentTab));
    var currentStage = Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);

    stageDef = Manager.LevelConfig.GetLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
    // A dungeon value of -10 uses the slide table and titles the stage by its level name; any
    // other dungeon uses the scroll table and shows the stage number from the dungeon config.
    if (currentProfile.CurrentDungeon == -10) {
      tableController = slideTableController;
      // Only the slide table has its width calculated, and this happens before any cells are added
      // to it.
      slideTableController.CalculateTableWidth();
      slidePanel.gameObject.SetActive(true);
      scrollPanel.gameObject.SetActive(false);
      stageLabel.Text = Localization.instance.Get(stageDef.LevelSetting["name"]);
    } else {
      tableController = scrollTableController;
      slidePanel.gameObject.SetActive(false);
      scrollPanel.gameObject.SetActive(true);
      stageLabel.Text = Localization.instance.Get("txt_StageNum") + " " + currentStage;
    }

    // Handlers are attached once here; later tab changes reuse the same screen and only rebuild
    // slots and table.
    if (backButtonDispatcher != null) {
      backButtonDispatcher.ClickHandler += HandleBackButtonClick;
    }
    if (nextButtonDispatcher != null) {
      nextButtonDispatcher.ClickHandler += HandleNextButtonClick;
    }

    // Slots must exist before LockAllSelectedCell reads their defs, and the table must exist
    // before it can find matching cells, so this order is required.
    ReloadSlot();
    ReloadTable();
    LockAllSelectedCell();
    // If the saved selection already fills every slot, the whole table is locked so no further
    // definition can be chosen.
    if (slotController.emptySlotCount == 0) {
      tableController.LockAllCells();
      Debug.Log("emptySlotCount:" + slotController.emptySlotCount);
    }
  }

  private void Update() {
    // Escape closes the topmost popup when one is showing and otherwise behaves like the back
    // button, including saving the current slots.
    if (Input.GetKeyDown(KeyCode.Escape)) {
      var popupManager = Manager.PopupManager;

      if (popupManager.IsShowing) {
        popupManager.HideLastPopup();
      } else {
        HandleBackButtonClick(null);
      }
    }
  }

  /// <summary>
  /// Returns true only when the stage defines a preset for this key and it is Config or
  /// RandomSelect; a missing key or any other preset leaves the tab editable. Example: presets
  /// {army: Config} lock the ally tab but not the skill tab.
  /// </summary>
  private bool IsLockedTab(string presetKey) {
    Preset preset;
    if (stageDef.PresetType.TryGetValue(presetKey, out preset)) {
      if (preset == Preset.Config || preset == Preset.RandomSelect) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Marks each table cell whose definition sits in a slot and locks it, so the same definition
  /// cannot be added twice.
  /// </summary>
  private void LockAllSelectedCell() {
    foreach (var slot in slotController.slotList) {
      if (slot.Def != null) {
        // A slot def the current table does not offer has no cell to lock.
        var cell = tableController.FindCellWithDef(slot.Def);
        if (cell != null) {
          cell.selectInSlot = true;
          cell.LockCell(true);
        }
      }
    }
  }

  private void ReloadTable() {
    var defList = new List<Definition>();

    var isTabLocked = false;

    // Item and PVPItem share the item list and, having no preset check, are never tab-locked.
    switch (currentTab) {
      case SelectionTab.Ally:
        defList = getAllyCellDefinitionList();
        if (IsLockedTab("army")) {
          isTabLocked = true;
        }
        break;
      case SelectionTab.Skill:
        defList = getSkillCellDefinitionList();
        if (IsLockedTab("skill")) {
          isTabLocked = true;
        }
        break;
      case SelectionTab.Item:
      case SelectionTab.PVPItem:
        defList = getItemCellDefinitionList();
        break;
    }

    tableController.AddCells(currentTab, defList, HandlerCellClicked);
    // The tab lock is passed to the slots every time, so they are locked or unlocked with it.
    slotController.LockAllCells(isTabLocked);
    // A locked tab also locks every table cell, so the preset selection can be neither added to
    // nor emptied.
    if (isTabLocked) {
      tableController.LockAllCells();
    }
  }

  /// <summary>
  /// Builds the slot row for the current tab from the profile's saved keys. On a locked tab the row
  /// is exactly as long as the saved list, so every slot is filled; otherwise the profile's limit
  /// sets the length. Example: SummonLimit 4 with two saved allies gives four slots, the last two
  /// empty.
  /// </summary>
  private void ReloadSlot() {
    var defList = new List<Definition>();
    var keyList = new List<string>();

    var slotLimit = 1;
    Configuration config = Manager.ArmyUnitConfig;
    switch (currentTab) {
      case SelectionTab.Ally:
        config = Manager.ArmyUnitConfig;
        keyList = currentProfile.SelectedArmy;
        if (IsLockedTab("army")) {
          slotLimit = currentProfile.SelectedArmy.Count;
        } else {
          slotLimit = currentProfile.SummonLimit;
        }
        break;
      case SelectionTab.Skill:
        config = Manager.SpConfig;
        keyList = currentProfile.SelectedSP;
        if (IsLockedTab("skill")) {
          slotLimit = currentProfile.SelectedSP.Count;
        } else {
          slotLimit = currentProfile.SpSlotLimit;
        }
        break;
      case SelectionTab.Item:
        config = Manager.ItemConfig;
        keyList = currentProfile.ActivatedItem;
        slotLimit = 1;
        break;
    }
    defList = getSlotDefinitionList(config, keyList, slotLimit);
    slotController.AddSlots(defList, HandlerSlotClicked);
  }

  /// <summary>
  /// Produces exactly slotLimit entries: saved keys fill positions in order and missing ones become
  /// null, meaning an empty slot. Example: keys [a] with limit 3 give [def(a), null, null]; keys
  /// [a, b, c] with limit 2 drop c.
  /// </summary>
  private List<Definition> getSlotDefinitionList(Configuration config, List<string> selectedKeys, int slotLimit) {
    var defList = new List<Definition>();

    for (var i = 0; i < slotLimit; i++) {
      if (i > selectedKeys.Count - 1) {
        defList.Add(null);
      } else {
        defList.Add(config.GetDefinitionByInternalKey(selectedKeys[i]));
      }
    }
    return defList;
  }

  /// <summary>
  /// Lists ally definitions the player can pick: owned entries (level not "-1") whose key is a unit
  /// and whose unitType is SummonUnit. Before adding each one it copies the profile's levelled
  /// stats into the definition's attribute map so the cell shows current values.
  /// </summary>
  private List<Definition> getAllyCellDefinitionList() {
    var defList = new List<Definition>();
    var selectable = new Dictionary<string, ObjectLevelDefinition>(currentProfile.AllArmyLevel);
    var config = Manager.ArmyUnitConfig;

    foreach (var item in selectable) {
      if (item.Value.LevelNum != "-1" && Manager.ArmyUnitConfig.IsUnitKey(item.Key)) {
        var def = config.GetDefinitionByInternalKey(item.Key);
        if ((string) def.AttributeMap["unitType"] != "SummonUnit") {
          continue;
        }
        var realAttackDamage = string.Empty;
        // Only one damage stat is copied, tried in this order: the attribute named by
        // upgradeAttribute, then attackDamage, rangeAtkDamage and rangeHeal; the first one the
        // profile has wins.
        if (def.AttributeMap["upgradeAttribute"] != null && item.Value.GetAttributeValue((string) def.AttributeMap["upgradeAttribute"]) != null) {
          Debug.Log("getAllyCellDefinitionList:" + def.AttributeMap["upgradeAttribute"] + " " +
                    item.Value.GetAttributeValue((string) def.AttributeMap["upgradeAttribute"]));
          realAttackDamage = item.Value.GetAttributeValue((string) def.AttributeMap["upgradeAttribute"]);
          // A null lookup is treated as absent, so the value is added; otherwise the existing
          // entry is overwritten.
          if (def.AttributeMap[(string) def.AttributeMap["upgradeAttribute"]] == null) {
            def.AttributeMap.Add((string) def.AttributeMap["upgradeAttribute"], realAttackDamage);
          } else {
            def.AttributeMap[(string) def.AttributeMap["upgradeAttribute"]] = realAttackDamage;
          }
        } else if (item.Value.GetAttributeValue("attackDamage") != null) {
          realAttackDamage = item.Value.GetAttributeValue("attackDamage");
          if (def.AttributeMap["attackDamage"] == null) {
            def.AttributeMap.Add("attackDamage", realAttackDamage);
          } else {
            def.AttributeMap["attackDamage"] = realAttackDamage;
          }
        } else if (item.Value.GetAttributeValue("rangeAtkDamage") != null) {
          realAttackDamage = item.Value.GetAttributeValue("rangeAtkDamage");
          if (def.AttributeMap["rangeAtkDamage"] == null) {
            def.AttributeMap.Add("rangeAtkDamage", realAttackDamage);
          } else {
            def.AttributeMap["rangeAtkDamage"] = realAttackDamage;
          }
        } else if (item.Value.GetAttributeValue("rangeHeal") != null) {
          realAttackDamage = item.Value.GetAttributeValue("rangeHeal");
          if (def.AttributeMap["rangeHeal"] == null) {
            def.AttributeMap.Add("rangeHeal", realAttackDamage);
          } else {
            def.AttributeMap["rangeHeal"] = realAttackDamage;
          }
        }

      var realMaxHp = string.Empty;
      // maxLife is copied independently of the damage stat whenever the profile has it.
      if (item.Value.GetAttributeValue("maxLife") != null) {
          realMaxHp = item.Value.GetAttributeValue("maxLife");
          if (def.AttributeMap["maxLife"] == null) {
            def.AttributeMap.Add("maxLife", realMaxHp);
          } else {
            def.AttributeMap["maxLife"] = realMaxHp;
          }
      }

        defList.Add(def);
      }
    }
    return defList;
  }

  /// <summary>
  /// Lists owned skills (level not "-1") and writes their levelled values into each definition. If
  /// the definition names an upgradeAttribute the profile has, that value is copied as is;
  /// otherwise each damage key present on the definition gets the profile's damage times the
  /// definition's hit count.
  /// </summary>
  private List<Definition> getSkillCellDefinitionList() {
    var defList = new List<Definition>();
    var selectable = new Dictionary<string, ObjectLevelDefinition>(currentProfile.SPLevel);
    var config = Manager.SpConfig;

    foreach (var item in selectable) {
      if (item.Value.LevelNum != "-1") {
        var def = config.GetDefinitionByInternalKey(item.Key);

        var fTotalAttackDamage = 0f;
        var upgradeValue = string.Empty;

        if (def.AttributeMap["upgradeAttribute"] != null && item.Value.GetAttributeValue((string) def.AttributeMap["upgradeAttribute"]) != null) {
          upgradeValue = item.Value.GetAttributeValue((string) def.AttributeMap["upgradeAttribute"]);
          if (def.AttributeMap[(string) def.AttributeMap["upgradeAttribute"]] == null) {
            def.AttributeMap.Add((string) def.AttributeMap["upgradeAttribute"], upgradeValue);
          } else {
            def.AttributeMap[(string) def.AttributeMap["upgradeAttribute"]] = upgradeValue;
          }
        } else {
          for (var i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++) {
            if (def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] != null) {
              // The total accumulates across keys, so each key receives a running sum. Example: a
              // first key of 10 with 3 hits writes 30; a second key of 5 with 2 hits then writes
              // 40.
              fTotalAttackDamage += float.Parse(item.Value.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i])) *
                                    float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
              if (def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] == null) {
                def.AttributeMap.Add(Manager.SpConfig.KEY_ATTACK_DAMAGE[i], fTotalAttackDamage.ToString());
              } else {
                def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] = fTotalAttackDamage.ToString();
              }
            }
          }
        }

        defList.Add(def);
      }
    }
    return defList;
  }

  /// <summary>
  /// Lists items selectable before a game and stores the profile's quantity for each under qty, as
  /// an int rather than a string.
  /// </summary>
  private List<Definition> getItemCellDefinitionList() {
    var defList = new List<Definition>();
    var config = Manager.ItemConfig;
    var selectable = new Dictionary<string, int>();

    AddBeforeGameToSelectableList(selectable, currentProfile.GameMode);

    foreach (var item in selectable) {
      var def = config.GetDefinitionByInternalKey(item.Key);
      if (def.AttributeMap["qty"] == null) {
        def.AttributeMap.Add("qty", item.Value);
      } else {
        def.AttributeMap["qty"] = item.Value;
      }
      defList.Add(def);
    }
    return defList;
  }

  /// <summary>
  /// Adds every before-game item whose PVE attribute is "1", paired with the profile's stored
  /// quantity; each such key is looked up in BeforeGameItemQty and must be present there.
  /// </summary>
  private void AddBeforeGameToSelectableList(Dictionary<string, int> selectableItem, GamePlayMode gameMode) {
    var key = "PVE";

    var PVEBeforeGameList = Manager.ItemConfig.BeforeItemList.ArrayToList();
    for (var i = 0; i < PVEBeforeGameList.Count; i++) {
      if ((string) PVEBeforeGameList[i].AttributeMap[key] == "1") {
        selectableItem.Add(PVEBeforeGameList[i].Key,
          currentProfile.BeforeGameItemQty[PVEBeforeGameList[i].Key]);
      }
    }
  }

  /// <summary>
  /// Writes the slot keys back to the profile for the current tab. Ally and skill selections are
  /// saved only when their tab is not locked, so preset selections never overwrite the profile; the
  /// item selection is always saved.
  /// </summary>
  private void SaveSlotToProfile() {
    var slotKeyList = slotController.GetSelectedSlotKeyList();
    switch (currentTab) {
      case SelectionTab.Ally: {
          if (!IsLockedTab("army")) {
            Debug.Log("SaveSlotToProfile:Ally");
            currentProfile.SelectedArmy = slotKeyList;
            currentProfile.SaveSelectedArmy();
          }
          break;
        }
      case SelectionTab.Skill: {
          if (!IsLockedTab("skill")) {
            Debug.Log("SaveSlotToProfile:Skill");
            currentProfile.SelectedSP = slotKeyList;
            currentProfile.SaveSelectedSP();
          }
          break;
        }
      case SelectionTab.Item: {
            Debug.Log("SaveSlotToProfile:Item");
          currentProfile.ActivatedItem = slotKeyList;
          currentProfile.SaveUsedItem();
          break;
        }
    }
  }

  /// <summary>
  /// Clears the clicked slot. The matching cell's selectInSlot flag is reset first so that
  /// UnlockAllUnselectedCells treats it as unselected and unlocks it along with the rest.
  /// </summary>
  private void HandlerSlotClicked(Slot sender) {
    infoPanel.showInfo(false);

    // unlock selected cell with def of removed slot
    var cell = tableController.FindCellWithDef(sender.Def);
    if (cell != null) {
      cell.selectInSlot = false;
    }

    slotController.ClearSlot(sender);

    // unlock all cells if still has more empty slot
    if (slotController.emptySlotCount > 0) {
      tableController.UnlockAllUnselectedCells();
    }
  }

  /// <summary>
  /// Shows the clicked definition and puts it in the first empty slot; AddToEmptySlot does nothing
  /// if it is already slotted or no slot is free.
  /// </summary>
  private void HandlerCellClicked(SelectTableCell sender) {
    infoPanel.setupInfo(sender.Def);
    infoPanel.showInfo(true);

    slotController.AddToEmptySlot(sender.Def);

    // lock all cells if slot is full
    if (slotController.emptySlotCount == 0) {
      tableController.LockAllCells();
    }
  }

  /// <summary>
  ///   Occurs when click back button
  /// </summary>
  /// <param name="sender">
  ///   A <see cref="GameObject" />
  /// </param>
  private void HandleBackButtonClick(GameObject sender) {
    // Saving comes first so the tab being left keeps its choices when the player returns to it.
    SaveSlotToProfile();

    switch (currentTab) {
      case SelectionTab.Ally:
        // Back from the first tab leaves the scene, so nothing is rebuilt.
        Manager.SceneManager.OnClickBack();
        return;
      case SelectionTab.Skill:
        currentTab = SelectionTab.Ally;
        break;
      case SelectionTab.Item:
      case SelectionTab.PVPItem:
        currentTab = SelectionTab.Skill;
        break;
    }

    // Rebuilds for the previous tab in the same order as Start.
    slotController.RemoveAllSlots();
    ReloadSlot();
    ReloadTable();
    LockAllSelectedCell();
    if (slotController.emptySlotCount == 0) {
      tableController.LockAllCells();
    }
    titleLabel.Text = Localization.instance.Get("txt_Select" + SelectionTab.GetName(typeof (SelectionTab), currentTab));
  }

  /// <summary>
  ///   Occurs when click start button
  /// </summary>
  /// <param name="sender">
  ///   A <see cref="GameObject" />
  /// </param>
  private void HandleNextButtonClick(GameObject sender) {
    infoPanel.showInfo(false);
    // Saving before the tab switch records the choices of the tab being left.
    SaveSlotToProfile();

    switch (currentTab) {
      case SelectionTab.Ally:
        currentTab = SelectionTab.Skill;
        LockAllSelectedCell();
        break;
      case SelectionTab.Skill:
        currentTab = SelectionTab.Item;
        LockAllSelectedCell();
        break;
      case SelectionTab.Item:
        // Next on the item tab continues out of the selection and skips the rebuild below.
        Manager.SceneManager.OnClickContinue();
        return;
    }

    ReloadSlot();
    ReloadTable();
    LockAllSelectedCell();
    if (slotController.emptySlotCount == 0) {
      tableController.LockAllCells();
    }
    titleLabel.Text = Localization.instance.Get("txt_Select" + SelectionTab.GetName(typeof (SelectionTab), currentTab));
  }
}
