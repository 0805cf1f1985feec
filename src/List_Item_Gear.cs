/*
 * One row of the gear inventory list: it shows a gear's name, icon and count, and a click hands
 * the gear to the gear-setting panel. The panel's _SlotMode decides whether the gear goes to a
 * fusion slot or to the selected equip slot. setSpec loads the gear's CSV data and then calls
 * Update_Ui, which reads the saved amount to set the count text and, through setEnableButton,
 * whether the row can be handled. A row that cannot be handled, or whose hand-off is refused,
 * opens the gear info popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class List_Item_Gear : MonoBehaviour {
  public Text txt_name;
  public Image img_icon;
  public Text txt_amount;

  /// <summary>
  /// This flag reaches the screen only when Update_ReadyToPick_Outline is called; setReadyToPick
  /// alone shows nothing.
  /// </summary>
  bool _readyToPick;
  /// <summary>
  /// Only setEnableButton sets this; while it is false, a click just shows the info popup.
  /// </summary>
  private bool _canHandle;

  [HideInInspector] public int GearNumber;
  public GearCsvData _GearData;

  public void setSpec(int p_gearNumber) {
    _GearData = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(p_gearNumber);
    txt_name.text = _GearData.name;
    img_icon.sprite = SpriteManager.getGearSprite(p_gearNumber);
    _readyToPick = false;

    GearNumber = p_gearNumber;
    
    // Update_Ui reads both _GearData and GearNumber, so it must run after both are set.
    Update_Ui();
  }

  public void Update_ReadyToPick_Outline() {
    if(_readyToPick) {
      this.gameObject.GetComponent<CustomOutline>().enabled = true;
    } else {
      this.gameObject.GetComponent<CustomOutline>().enabled = false;
    }
  }
  
  public void setReadyToPick(bool flag) {
    _readyToPick = flag;
  }

  public void OnClick_ToEquipt() {
    if(!_canHandle) {
      Show_GearSpecInfoPopup();
      return;
    }

    //합성모드일때
    if (GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>()._SlotMode == false) {
      // In fusion mode, a false result means no fusion slot took the gear, so the info popup
      // opens; on success nothing more happens here.
      if(GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().set_FusionSlot(this.GearNumber)) {
        //합성슬롯에 셋팅
      } else {
        //셋팅할 슬롯 없을경우 정보창 팝업
        Show_GearSpecInfoPopup();
      }
    }
    //장착모드일때
    else {
      // A successful placement changes the equipped count, so Update_Ui redraws the free/total
      // text.
      if(GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().setGearToSelectedSlot(GearNumber)) {
        Update_Ui();
      } else {
        Show_GearSpecInfoPopup();
      }
    }
  }

  
  public void Show_GearSpecInfoPopup() {
    GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);

    GameManager.instance.uiManager.Popup_GearInfoPopup.GetComponent<ui_Gear_GetInfoPopup>().setGearSpec(GearNumber);
  }

  public void setEnableButton(bool flag) {
    _canHandle = flag;
    Color col = new Color(0.5f, 0.5f, 0.5f);

    if (flag) {
      this.img_icon.color = Color.white;
    }else {
      this.img_icon.color = col;
    }
  }

  public void Update_Ui() {
    // A null save entry means the gear is not owned: the row is disabled and shows 0.
    GearAmountData _gearAmountData = GameManager.instance.GetComponent<GearManager>().GetGearSave.GetGearAmountData(GearNumber);
    if(_gearAmountData != null) {
      //장착된 기어 개수를 뺀다.
      int freeAmount = _gearAmountData.amount - GameManager.instance.GetComponent<GearManager>().GetGearSave.get_CurEquiptedGearAmount(_GearData.no);

      //합성슬롯일때
      if (GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>()._SlotMode == false) {
        //합성에서 장착된 모든 기어를 구한다.

        int equiptedAmount_in_all_fusionSlot = GameManager.instance.GetComponent<GearManager>().GetGearSave.GetMaxAlreadyEquiptAmount_InBothSlot(_GearData.no);

        //합성슬롯일때는 장착된 갯수는 전체 개수에서 연산후 뺀다.
        txt_amount.text = (_gearAmountData.amount - equiptedAmount_in_all_fusionSlot) + "개";

        //보유하고 있는게 없거나, 경험치 주는게 없거나, RGB일 경우
        if (_gearAmountData.amount - equiptedAmount_in_all_fusionSlot == 0 || _GearData.value == 0 || _GearData.grade == 6) {
          // Fusion mode shows owned minus the count for both slot sets, e.g. 5 owned and 2 counted
          // gives 3. The row is disabled when that reaches 0, when the gear's value is 0 or when
          // its grade is 6.
          setEnableButton(false);
        }
        else {
          setEnableButton(true);
        }
      } else {
        setEnableButton(true);
        // Equip mode shows free/total, e.g. 5 owned with 2 equipped gives "3/5", and it stays
        // enabled even when none are free.
        txt_amount.text = freeAmount + "/" + _gearAmountData.amount.ToString();
      }

      // Owning zero disables the row in either mode, overriding the enable above.
      if(_gearAmountData.amount == 0) {
        setEnableButton(false);
      }
    } else {
      setEnableButton(false);
      txt_amount.text = "0";
    }
  }
}
