using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Gear tab of the weapon setting screen. Equip mode fits gears into the 12 slots of the current
/// loadout; fusion mode mixes the two gears of the fusion slots into a new one.
/// </summary>
public class UI_Gear_Setting : MonoBehaviour {
	public bool _SlotMode = true;					// true: equip mode, false: fusion mode.
	public Transform Ui_Gear_Inventory;				// Gear list, shared by both modes.

	[Header("Equip")]
	public Transform ui_gear_slots;					// Panel of the equip mode.
	public Prefab_Gear_Slot[] gear_Slots;			// Gear slot number is index + 1.
	public Image[] img_Weapone_Thumbs;				// Weapons of gear slots 1-3, 4-6, 7-9, 10-12.
	public Text txt_Alert_No_Overlap;

	[Header("Fusion")]
	public Transform ui_gear_fusion;				// Panel of the fusion mode.
	public Prefab_Gear_Fusion_Slot[] fusion_Slots;
	public Button btn_Mix;

	GameObject m_CurSelectedSlot;

	void Awake() {
		txt_Alert_No_Overlap.gameObject.SetActive(false);
	}

	public void OnClick_Show_SlotUi() {
		_SlotMode = true;
		ui_gear_fusion.gameObject.SetActive(false);
		ui_gear_slots.gameObject.SetActive(true);
		ResetFusionSlot();
	}

	public void OnClick_Show_FusionUi() {
		_SlotMode = false;
		ReleaseSelectedSlot();
		ui_gear_slots.gameObject.SetActive(false);
		ui_gear_fusion.gameObject.SetActive(true);
		ResetFusionSlot();
	}

	/// <summary>
	/// Builds the gear list the first time, then shows the weapons and gears of the current loadout.
	/// </summary>
	public void set_WeaponePanelList() {
		Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Init();

		for (int i = 0; i < img_Weapone_Thumbs.Length; i++) {
			int weaponeSlot = GameManager.instance.GetComponent<GearManager>().GearSlotToWeaponeSlot(i * 3 + 1);
			Weapone _weapone = GameManager.instance.player.getEquiptWeaponeData(weaponeSlot);

			if (_weapone != null)
				img_Weapone_Thumbs[i].sprite = SpriteManager.getWeaponeThumbNailSprite(_weapone.weapone_data.no);
			else
				img_Weapone_Thumbs[i].sprite = SpriteManager.getEmptyEquiptSlotImage(weaponeSlot);
		}

		UpdateGearSlots();
	}

	public void UpdateGearSlots() {
		ReleaseSelectedSlot();

		for (int i = 0; i < gear_Slots.Length; i++) {
			GearSlotData data = GameManager.instance.GetComponent<GearManager>().GetGearSave.GetGearSlotData(i + 1);

			if (data != null)
				gear_Slots[i].SetSpec(data.GearNumber, i + 1);
			else
				gear_Slots[i].SetSpec(0, i + 1);
		}
	}

	public void set_CurSelectedSlotObject(GameObject slotObject) {
		// 다른 슬롯이 선택되어 있었다면 해제.
		if (m_CurSelectedSlot != null && m_CurSelectedSlot != slotObject)
			m_CurSelectedSlot.GetComponent<Prefab_Gear_Slot>().setSelected(false);

		m_CurSelectedSlot = slotObject;
	}

	public void ReleaseSelectedSlot() {
		if (m_CurSelectedSlot != null)
			m_CurSelectedSlot.GetComponent<Prefab_Gear_Slot>().setSelected(false);

		m_CurSelectedSlot = null;
	}

	/// <summary>
	/// False when no slot is selected or GearManager refuses the gear; the row then shows the gear
	/// info popup.
	/// </summary>
	public bool setGearToSelectedSlot(int gearNumber) {
		if (m_CurSelectedSlot == null)
			return false;

		Prefab_Gear_Slot slot = m_CurSelectedSlot.GetComponent<Prefab_Gear_Slot>();
		int oldGearNumber = slot.GearNumber;

		if (!GameManager.instance.GetComponent<GearManager>().EquiptGear(slot.GearSlotNumber, gearNumber))
			return false;

		slot.Update_GearStatus(gearNumber);
		// 교체되어 빠진 기어의 개수 갱신.
		Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Refresh_ListItem(oldGearNumber);
		GameManager.instance.player.set_WeaponeUpdateByType(GameManager.instance.GetComponent<GearManager>().GearSlotToWeaponeSlot(slot.GearSlotNumber));

		ReleaseSelectedSlot();
		return true;
	}

	public void Show_Alert_No_Overlap_Special_Gear() {
		txt_Alert_No_Overlap.gameObject.SetActive(true);
		CancelInvoke("Hide_Alert_No_Overlap_Special_Gear");
		Invoke("Hide_Alert_No_Overlap_Special_Gear", 2.0f);
	}

	void Hide_Alert_No_Overlap_Special_Gear() {
		txt_Alert_No_Overlap.gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the gear into the first empty fusion slot. Both gears must have the same grade, and only
	/// copies that are neither equipped nor already in a fusion slot can be used.
	/// </summary>
	public bool set_FusionSlot(int gearNumber) {
		GearManager _gearManager = GameManager.instance.GetComponent<GearManager>();
		GearCsvData _data = _gearManager.GetGearCsvData(gearNumber);
		Prefab_Gear_Fusion_Slot emptySlot = null;
		int amountInFusion = 0;

		for (int i = 0; i < fusion_Slots.Length; i++) {
			if (!fusion_Slots[i]._isSet) {
				if (emptySlot == null)
					emptySlot = fusion_Slots[i];
			} else {
				if (fusion_Slots[i]._data.grade != _data.grade)
					return false;
				if (fusion_Slots[i]._GearNumber == gearNumber)
					amountInFusion++;
			}
		}

		if (emptySlot == null)
			return false;

		GearAmountData _amountData = _gearManager.GetGearSave.GetGearAmountData(gearNumber);
		if (_amountData == null || _amountData.amount - _gearManager.GetGearSave.GetMaxAlreadyEquiptAmount_InBothSlot(gearNumber) - amountInFusion <= 0)
			return false;

		emptySlot.setSlot(gearNumber);
		CheckFusionSlotEmpty();
		return true;
	}

	/// <summary>
	/// True while a fusion slot is empty; the mix button works only when both are set.
	/// </summary>
	public bool CheckFusionSlotEmpty() {
		bool isEmpty = false;

		for (int i = 0; i < fusion_Slots.Length; i++) {
			if (!fusion_Slots[i]._isSet)
				isEmpty = true;
		}

		btn_Mix.interactable = !isEmpty;
		return isEmpty;
	}

	public void ResetFusionSlot() {
		for (int i = 0; i < fusion_Slots.Length; i++)
			fusion_Slots[i].OnRelease();
	}

	/// <summary>
	/// Both gears are used up. With the chance of their grade the new gear is one grade higher
	/// (grade 1 is the highest), otherwise it has their grade. The gear-get scene shows it.
	/// </summary>
	public void OnClick_Mix() {
		if (CheckFusionSlotEmpty())
			return;

		GearManager _gearManager = GameManager.instance.GetComponent<GearManager>();
		int grade = fusion_Slots[0]._data.grade;

		for (int i = 0; i < fusion_Slots.Length; i++)
			_gearManager.GetGearSave.Update_GearAmount(fusion_Slots[i]._GearNumber, false);

		bool suc = Random.Range(0.0f, 1.0f) <= _gearManager.get_MixPercentByGrade(grade);
		int newGearNumber;
		if (suc)
			newGearNumber = _gearManager.Mixed_NewGearByGradeNumber(Mathf.Max(grade - 1, 1));
		else
			newGearNumber = _gearManager.Mixed_NewGearByGradeNumber(grade);

		GameManager.instance.temp_GearNumber = newGearNumber;
		GameManager.instance.temp_Gear_Mix_Suc = suc;
		GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.GearMixCount, 1, true);

		ResetFusionSlot();
		Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Update_CurListItem();

		SceneManager.LoadScene("Gear_get_scene", LoadSceneMode.Additive);
	}
}
