using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon and gear equipment tabs; slot texts are indexed by slot number minus one.
/// </summary>
public class UI_weaponeSetting : MonoBehaviour {
	public Button[] top_menu_buttons;

	// Weapone equipt Slots.
	public Button[] weapone_equipt_slots;
	public Text[] weapone_dmg_specs;	// ExplainString is cover on this.
	public Text[] weapone_explain_texts;

	public enum top_btn_type
    {
		weapone_slot,
		gear_equipt,
		gear_mix
    }

	public Transform ui_gear_setting;

	public Transform ui_weapone_slots;
	public Transform ui_weapone_inventory;
	public Transform ui_drill_drone_status_panel;
	public Image[] img_GearSlotIcons;

	public bool Ready;

	[Header("튜토리얼 버튼")]
	public Button btn_Gear_Equipt;
	public Button btn_Gear_Mix;

	private void Start() {
		// 비활성화 상태로 어웨이크가 실행되거나 setActive(true) 로 켤 시 가장 위에 있는 인벤토리 리스트 생성.
		ui_weapone_inventory.gameObject.SetActive(true);

		OnClick_ShowWeapone_EquiptUi();
		// Ready is set after the first tab opens, so thumbnails are not set until Start finishes;
		// the refresh below then fills them.
		Ready = true;

		// 무기착용 패널이 활성화될 때 기본 드론, 드릴 정보 입력.
		SetWeaponeSpecToPanel();
	}

	private int getTextIndex(int slotNumber) {
		// Slots are numbered from 1, so slot 1 uses index 0.
		return slotNumber - 1;
	}

	public string getWeaponeDamageExplainString(Weapone _weapone) {
		string str = string.Empty;

		// Format: player damage times weapon percent, then grade, set and gear bonuses in
		// brackets.
		str += "<color=orange>" + NumberChanger.Get_ABC_number(GameManager.instance.player.damage) + " X " + NumberChanger.Get_Percentage_number(_weapone.weapone_data.damage) + "</color>";
		str += "\n<color=white>(</color>";
		str += "<color=silver>" + NumberChanger.Get_Percentage_number(_weapone.weapone_data.cal_grade_plus_percent) + "</color><color=white> + </color>";
		str += "<color=lime>" + NumberChanger.Get_Percentage_number(_weapone.weapone_data.cal_set_plus_percent) + "</color><color=white> + </color>";
		str += "<color=cyan>" + NumberChanger.Get_Percentage_number(_weapone.weapone_data.cal_gear_plus_percent) + "</color>";
		str += "<color=white>)</color>";

		return str;
	}

	// 각 슬롯에 대한 상재 정보를 보여줍니다.
	public void SetWeaponeSpecToPanel() {

		// Clear Texts
		for (int i = 0; i < weapone_dmg_specs.Length; i++)
			weapone_dmg_specs[i].text = "무기없음";
		for (int i = 0; i < weapone_explain_texts.Length; i++)
			weapone_explain_texts[i].text = string.Empty;

		// 1. 무기 Thumbnail Clear
		Clear_WeaponeThumbnails();

		for (int i = 0; i < GameManager.instance.player.list_weapone.Count; i++) {
			Weapone _weapone = GameManager.instance.player.list_weapone[i].GetComponent<Weapone>();
			_weapone.UpdateSpec();

			// Type 5 writes no damage text, but it still gets a thumbnail below.
			if (_weapone.weapone_data.type != 5) {
				// Text index is the weapon type minus one, so each type needs a matching entry in
				// the text arrays.
				weapone_dmg_specs[getTextIndex(_weapone.weapone_data.type)].text = NumberChanger.Get_ABC_number(GameManager.instance.player.damage * _weapone.weapone_data.damage);
				// Set Another Text below the weapone-dmg_specs
				weapone_explain_texts[getTextIndex(_weapone.weapone_data.type)].text =  getWeaponeDamageExplainString(_weapone);
			}

			// 2. 무기 Thumbnailg Set
			setWeaponeEquipt_ThumbNailImage(_weapone.weapone_data.type, _weapone.weapone_data.no);
		}

		// 기어 썸네일이 로딩완료된 후에 세팅해야함.
		for (int i = 0; i < img_GearSlotIcons.Length; i++)
			img_GearSlotIcons[i].sprite = SpriteManager.getGearSprite(0);
		for (int i = 0; i < GameManager.instance.GetComponent<GearManager>().GetGearSave.getListGearSlotData().Count; i++) {
			GearSlotData data = GameManager.instance.GetComponent<GearManager>().GetGearSave.getListGearSlotData()[i];
			// Slot numbers start at 1 and must not exceed the number of icons.
			img_GearSlotIcons[data.SlotNumber - 1].sprite = SpriteManager.getGearSprite(data.GearNumber);
		}

		// Slot -  Uppdate Tutorial Button.
		for (int i = 0; i < weapone_equipt_slots.Length; i++) {
			Button_Tutor_SetUp tutorSetUp = weapone_equipt_slots[i].GetComponent<Button_Tutor_SetUp>();
			// Not every slot button has a tutorial setup component, so missing ones are skipped.
			if (tutorSetUp != null)
				tutorSetUp.UpdateDataToTutorialManager();
		}


		// top_btn_type.gear_equipt
		btn_Gear_Equipt.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();
		// top_btn_type.gear_mix
		btn_Gear_Mix.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();

		// Drill / Drone.
		ui_drill_drone_status_panel.GetComponent<ui_weapone_setting_drill_panel>().UpdateSpec();
	}

	public void Clear_WeaponeThumbnails() {
		for (int i = 0; i < weapone_equipt_slots.Length; i++)
			weapone_equipt_slots[i].GetComponent<btn_weapone_equipt_slot>().ClearUi();
	}

	public void setWeaponeEquipt_ThumbNailImage(int slotNumber, int weaponeNumber) {
		// Load weaponeNumber's Thumbnail in then Used_Check Alert off.

		// 무기정보 (슬롯정보 [슬롯넘버]) 인덱스 -1  = > 텍스트 배열 인덱스.
		if (!Ready)
			return;

		for (int i = 0; i < weapone_equipt_slots.Length; i++)
			if (weapone_equipt_slots[i].GetComponent<btn_weapone_equipt_slot>().slot_number == slotNumber) {
				weapone_equipt_slots[i].GetComponent<btn_weapone_equipt_slot>().UpdateUi(weaponeNumber);
			}
	}

	public void deleteWeaponeEquipt_ThumbNailImage(int slotNumber) {
		// Load weaponeNumber's Thumbnail in then Used_Check Alert off.

		// 무기정보 (슬롯정보 [슬롯넘버]) 인덱스 -1  = > 텍스트 배열 인덱스.

		for (int i = 0; i < weapone_equipt_slots.Length; i++)
			if (weapone_equipt_slots[i].GetComponent<btn_weapone_equipt_slot>().slot_number == slotNumber) {
				weapone_equipt_slots[i].GetComponent<btn_weapone_equipt_slot>().ClearUi();
			}

		// After clearing, the whole panel is rebuilt so damage texts and gear icons stay
		// consistent.
		SetWeaponeSpecToPanel();
	}


	/*		 ▼		 A t Clicked 		▼		*/

	public void Hide_OtherUi() {
		ui_weapone_slots.gameObject.SetActive(false);
		ui_weapone_inventory.gameObject.SetActive(false);
		ui_gear_setting.gameObject.SetActive(false);
	}

	public void OnClick_ShowWeapone_EquiptUi() {
		Hide_OtherUi();
		ui_weapone_slots.gameObject.SetActive(true);
		ui_weapone_inventory.gameObject.SetActive(true);

		// Selection Button on Top.
		setButtonSelected(0);

		// Try Get Drill-Drones Damage.
		SetWeaponeSpecToPanel();
	}

	// Enchant - 	 ▼	 =>    btn_gear_equipt
	public void OnClick_ShowGear_EquiptUi() {
		Hide_OtherUi();
		ui_gear_setting.gameObject.SetActive(true);
		ui_gear_setting.GetComponent<UI_Gear_Setting>().OnClick_Show_SlotUi();


		// enhance Selection.
		setButtonSelected(1);

		// 강화탭에 처음 들어갔을 때 해금된 무기들 셋팅.
		ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().set_WeaponePanelList();

		// 기어 강화 인벤토리 UI 갱신 ( 아이템 이름, 강화 값 )
		ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Update_CurListItem();
	}

	// For Fusion 	=>	 btn_equipt_gear_mix
	public void OnClick_ShowGear_MixUi() {
		Hide_OtherUi();
		ui_gear_setting.gameObject.SetActive(true);
		ui_gear_setting.GetComponent<UI_Gear_Setting>().OnClick_Show_FusionUi();


		// Selection Button on Top.
		setButtonSelected(2);

		// 합성탭에 처음 들어갔을 때 해금된 무기들 셋팅.
		ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().set_WeaponePanelList();

		// 기어 강화 인벤토리 UI 갱신 ( 아이템 이름, 강화 값 )
		ui_gear_setting.gameObject.GetComponent<UI_Gear_Setting>().Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Update_CurListItem();
	}

	/// <summary>
	/// Button numbers follow the order of top_btn_type: 0 slots, 1 gear equip, 2 gear mix.
	/// </summary>
	public void setButtonSelected(int buttonNumber) {
		for (int i = 0; i < top_menu_buttons.Length; i++)
			top_menu_buttons[i].GetComponent<Image>().color = Color.gray;

		top_menu_buttons[buttonNumber].GetComponent<Image>().color = Color.white;
	}
}
