/*
 * Builds and keeps the list of gear rows. Init creates one row per gear data entry, and
 * add_ListItem creates rows only before initialisation, otherwise updating an existing row or
 * doing nothing. Buying a gear adds or refreshes its row, opens the info popup for it and resets
 * the fusion slots. Refresh_ListItem and Update_CurListItem redraw one row or all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Gear_Inventory : MonoBehaviour {
  public GameObject _prefab_List_Item_Gear;

  /// <summary>
  /// Every created row is added here, and lookups by gear number search this list in order.
  /// </summary>
  public List<List_Item_Gear> list_item_gear;
  public Transform parent_Gears;

  public bool _isInit;
  public void Init() {
    // _isInit is only set when GameManager exists, so a call before that builds nothing and can
    // retry later. Rows that add_ListItem made before it stay listed and are only updated.
    if (_isInit) return;

    if (GameManager.instance != null) {
      for (int i = 0; i < GameManager.instance.GetComponent<GearManager>().list_GearData.Count; i++) {
        GearCsvData gear = GameManager.instance.GetComponent<GearManager>().list_GearData[i];
        add_ListItem(gear.no);
      }
      _isInit = true;
    }

  }

  public void OnClick_BuyNewGear() {
    int result = GameManager.instance.GetComponent<GearManager>().buyNewGear();

    // A result of 0 counts as no purchase, so no row or popup appears, but the fusion slots are
    // still reset.
    if (result != 0) {
      add_ListItem(result);
      GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);
      GameManager.instance.uiManager.Popup_GearInfoPopup.GetComponent<ui_Gear_GetInfoPopup>().setGearSpec(result);
    }

    GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().ResetFusionSlot();
  }

  public void add_ListItem(int GearNumber) {
    GameObject obj = get_Gear_ListItem(GearNumber);

    if (obj != null) {
      //존재하는 경우 업데이트만
      obj.GetComponent<List_Item_Gear>().Update_Ui();
    }
    else if (_isInit == false) {
      // After Init, a gear number with no existing row is ignored; new rows are made only before
      // initialisation.
      obj = Instantiate(_prefab_List_Item_Gear, parent_Gears);
      obj.GetComponent<List_Item_Gear>().setSpec(GearNumber);
      obj.GetComponent<List_Item_Gear>().Update_Ui();

      //처음이면 리스트에 추가
      //리스트에 추가하지 않으면 Update_Outline 같은 함수 적용이 안될뿐더러, Clear시 리스트항목을 지우지 못함.
      list_item_gear.Add(obj.GetComponent<List_Item_Gear>());


      // Gears 1 and 2 get a tutorial button id and are registered with the tutorial manager; the
      // component is added only when the prefab lacks it.
      if(GearNumber == 1 || GearNumber == 2) {
        Button_Tutor_SetUp tut_btn = obj.GetComponent<Button_Tutor_SetUp>();

        if (tut_btn == null) {
          obj.AddComponent<Button_Tutor_SetUp>();
        }

        if(GearNumber == 1) {
          obj.GetComponent<Button_Tutor_SetUp>().String_TutorBtn_Id = "attack_enhance_gear";
        } else if(GearNumber == 2) {
          obj.GetComponent<Button_Tutor_SetUp>().String_TutorBtn_Id = "critical_enhance_gear";
        }

        GameManager.instance.GetComponent<TutorialManager>().Update_Button_List(obj.GetComponent<Button_Tutor_SetUp>());
      }
    }
  }

  public void Update_CurListItem() {
    for(int i=0; i<list_item_gear.Count;i++) {
      list_item_gear[i].GetComponent<List_Item_Gear>().Update_Ui();
    }
  }

  public GameObject get_Gear_ListItem(int GearNumber) {
    for(int i=0; i<list_item_gear.Count;i++) {
      List_Item_Gear item = list_item_gear[i].GetComponent<List_Item_Gear>();
      // The first row with a matching GearNumber is returned; null means no row exists.
      if (item.GearNumber == GearNumber) {
        return item.gameObject;
      }
    }
    return null;
  }

  public void Refresh_ListItem(int GearNumber) {
    GameObject obj = get_Gear_ListItem(GearNumber);

    if (obj) {
      obj.GetComponent<List_Item_Gear>().Update_Ui();
    }
  }
}
