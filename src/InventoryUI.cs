using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of the owned weapons of one type (the type is the equip slot number); a row opens the
/// weapon info popup. Each owned weapon keeps one row, shown only while its type is listed, so the
/// rows the tutorial points at stay valid. The list of type 1 shows until a slot asks for another.
/// </summary>
public class InventoryUI : MonoBehaviour {
	public GameObject _prefab_ListItem_Weapone;	// Weapone List item prefab.
	public Transform _panel;					// Content of the list.

	List<listItemWeapone> list_WeaponeObject = new List<listItemWeapone>();
	int m_weaponeType = 1;

	public void UpdateUi(int weaponeType) {
		m_weaponeType = weaponeType;

		// 더 이상 보유하지 않는 무기(파괴, 제물)의 항목 제거.
		for (int i = list_WeaponeObject.Count - 1; i >= 0; i--) {
			if (GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(list_WeaponeObject[i].weaponeNumber) == null) {
				Destroy(list_WeaponeObject[i].gameObject);
				list_WeaponeObject.RemoveAt(i);
			}
		}

		// 새로 얻은 무기의 항목 생성.
		for (int i = 0; i < GameManager.instance.weaponeManager.list_weapone_GameData.Count; i++) {
			int number = GameManager.instance.weaponeManager.list_weapone_GameData[i].weapone_number;
			if (!IsInList(number))
				add_ListItem(number);
		}

		// 팝업 itemBox 순서 번호대로 정렬.
		list_WeaponeObject.Sort(delegate (listItemWeapone A, listItemWeapone B) {
			return GameManager.instance.weaponeManager.GetWeaponeData(A.weaponeNumber).ui_order_number
				.CompareTo(GameManager.instance.weaponeManager.GetWeaponeData(B.weaponeNumber).ui_order_number);
		});

		for (int i = list_WeaponeObject.Count - 1; i >= 0; i--) {
			listItemWeapone item = list_WeaponeObject[i];
			bool show = GameManager.instance.weaponeManager.GetWeaponeData(item.weaponeNumber).type == weaponeType;

			item.transform.SetAsFirstSibling();
			item.gameObject.SetActive(show);
			if (show)
				item.setSpec(item.weaponeNumber, null);
		}
	}

	public void Update_CurUi() {
		UpdateUi(m_weaponeType);
	}

	bool IsInList(int weaponeNumber) {
		for (int i = 0; i < list_WeaponeObject.Count; i++) {
			if (list_WeaponeObject[i].weaponeNumber == weaponeNumber)
				return true;
		}
		return false;
	}

	void add_ListItem(int weaponeNumber) {
		GameObject obj = Instantiate(_prefab_ListItem_Weapone, _panel);
		obj.name = "inventory_item_" + weaponeNumber;
		obj.GetComponent<listItemWeapone>().setSpec(weaponeNumber, null);
		list_WeaponeObject.Add(obj.GetComponent<listItemWeapone>());

		// Weapons 1 and 2 (the basic body and head pistols) get tutorial button ids and are
		// registered with TutorialManager so tutorials can point at them.
		if (weaponeNumber == 1 || weaponeNumber == 2) {
			Button_Tutor_SetUp tut_btn = obj.GetComponent<Button_Tutor_SetUp>();

			if (tut_btn == null) {
				tut_btn = obj.AddComponent<Button_Tutor_SetUp>();
			}

			if (weaponeNumber == 1) {
				tut_btn.String_TutorBtn_Id = "icon_weapone_basic_body_pistol";
			} else {
				tut_btn.String_TutorBtn_Id = "icon_weapone_basic_head_pistol";
			}

			GameManager.instance.GetComponent<TutorialManager>().Update_Button_List(tut_btn);
		}
	}
}
