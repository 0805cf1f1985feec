/*
 * One fusion slot that switches between an empty label and the set gear's icon, name and release
 * button. setSlot fills it from the gear CSV data. OnRelease, which also runs at Start, clears it
 * and asks the gear-setting panel to re-check whether the fusion slots are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prefab_Gear_Fusion_Slot : MonoBehaviour {
  [Header("State_Empty")]
  public Text txt_empty;

  [Header("State_Set")]
  public Image img_gear_Icon;
  public Text txt_gear_Name;
  public Button btn_release;

  
  public bool _isSet;
  public int _GearNumber;
  public GearCsvData _data;
		

  void Start() {
    OnRelease();
  }

  public void setSlot(int p_GearNumber) {
    _isSet = true;

    _data = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(p_GearNumber);

    // Update_Ui_Change reads only _isSet, so it can run before the name and icon are filled.
    Update_Ui_Change();
    this._GearNumber = p_GearNumber;
    txt_gear_Name.text = _data.name;
    img_gear_Icon.sprite = SpriteManager.getGearSprite(p_GearNumber);
  }

  public void Update_Ui_Change() {
    btn_release.gameObject.SetActive(_isSet);
    txt_gear_Name.gameObject.SetActive(_isSet);
    img_gear_Icon.gameObject.SetActive(_isSet);
    txt_empty.gameObject.SetActive(!_isSet);
  }

  public void OnRelease() {
    _data = null;
    _isSet = false;
    _GearNumber = 0;

    Update_Ui_Change();
    GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().CheckFusionSlotEmpty();
  }
}
