using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of the owned weapons of one type (the type is the equip slot number); a row opens the
/// weapon info popup. The list of type 1 shows until a slot asks for another.
/// </summary>
public class InventoryUI : MonoBehaviour {
	public GameObject _prefab_ListItem_Weapone;	// Weapone List item prefab.
	public Transform _panel;					// Content of the list.

	List<listItemWeapone> list_WeaponeObject = new List<listItemWeapone>();
	int m_weaponeType = 1;

	public void UpdateUi(int weaponeType) {
		m_weaponeType = weaponeType;

		for (int i = 0; i < list_WeaponeObject.Count; i++)
			Destroy(list_WeaponeObject[i].gameObject);
		list_WeaponeObject.Clear();

		List<Weapone_SavedGameData> list_data = GameManager.instance.weaponeManager.getWeaponeListsByType(weaponeType);

		// 팝업 itemBox 순서 번호대로 정렬.
		list_data.Sort(delegate (Weapone_SavedGameData A, Weapone_SavedGameData B) {
			return GameManager.instance.weaponeManager.GetWeaponeData(A.weapone_number).ui_order_number
				.CompareTo(GameManager.instance.weaponeManager.GetWeaponeData(B.weapone_number).ui_order_number);
		});

		for (int i = 0; i < list_data.Count; i++) {
			GameObject obj = Instantiate(_prefab_ListItem_Weapone, _panel) as GameObject;
			obj.name = "inventory_item_" + list_data[i].weapone_number;
			obj.GetComponent<listItemWeapone>().setSpec(list_data[i].weapone_number, null);
			list_WeaponeObject.Add(obj.GetComponent<listItemWeapone>());
		}
	}

	public void Update_CurUi() {
		UpdateUi(m_weaponeType);
	}
}
