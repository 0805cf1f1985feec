/*
 * An equip slot for one gear that shows the gear's icon, a release button when occupied, and an
 * outline when selected. Selecting it registers this object with the gear-setting panel as the
 * current slot. Releasing removes the gear from the save, refreshes the matching inventory row,
 * clears the panel's selection and updates the player's weapon for the slot mapped from this slot
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

//기어 장착 슬롯
public class Prefab_Gear_Slot : MonoBehaviour {
  public int GearSlotNumber;
  public int GearNumber;
  bool Selected;

  [Header("UI")]
  public Image img_icon;
  public Button btn_Release;

  private void Awake() {
    setSelected(false);
  }

  public void SetSpec(int p_GearNumber, int p_slotNumber) {
    Update_GearStatus(p_GearNumber);
    this.GearSlotNumber = p_slotNumber;
  }

  /// <summary>
  /// Gear number 0 means empty: the icon comes from getGearSprite(0) and the release button is
  /// hidden.
  /// </summary>
  public void Update_GearStatus(int p_GearNumber) {
    //장착된 기어 ID가 0이 아니면 장착되있는 기어 활성화
    if (p_GearNumber != 0) {
      img_icon.sprite = SpriteManager.getGearSprite(p_GearNumber);
      btn_Release.gameObject.SetActive(true);

      GearNumber = p_GearNumber;
    }
    else {
      img_icon.sprite = SpriteManager.getGearSprite(0);
      btn_Release.gameObject.SetActive(false);

      GearNumber = p_GearNumber;
    }
  }

  /// <summary>
  /// Toggling off clears the panel's selected slot; toggling on hands this object to the panel as
  /// the selection.
  /// </summary>
  public void onToggleSelect() {
    if (Selected) {
      GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().ReleaseSelectedSlot();
      setSelected(false);
    }
    else {
      GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>()
          .set_CurSelectedSlotObject(this.gameObject);
      setSelected(true);
    }
  }

  public void setSelected(bool flag) {
    Selected = flag;
    this.gameObject.GetComponent<CustomOutline>().enabled = flag;
  }

  public void ReleaseSlot() {
    // An empty slot has nothing to remove, so release does nothing.
    if (this.GearNumber == 0)
      return;

    GameManager.instance.GetComponent<GearManager>().GetGearSave.RemoveGearInSlot(this.GearSlotNumber);
    // This uses GearNumber before it is reset to 0 below, so the row for the removed gear is the
    // one updated.
    GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>()
          .Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Refresh_ListItem(GearNumber);

    GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().ReleaseSelectedSlot();

    GameManager.instance.player.set_WeaponeUpdateByType(GameManager.instance.GetComponent<GearManager>().GearSlotToWeaponeSlot(this.GearSlotNumber));

    GearNumber = 0;
    Update_GearStatus(GearNumber);
    setSelected(false);
  }
}
