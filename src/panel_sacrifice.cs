using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sacrifice altar of the grade-up warning popup. Each weapon laid on it adds its weapon
/// grade_up_buff times its grade's grade_up_buff to the bonus; the laid weapons are destroyed only
/// once the grade-up has been paid.
/// </summary>
public class panel_sacrifice : MonoBehaviour {
	public Text _text_Buff_Formula;				// The warning popup writes the formula here.
	[HideInInspector]
	public GameObject _panel_Warning;			// Set by the warning popup before init_ui.

	public GameObject _prefab_ListItem_Weapone;	// Weapone List item prefab.
	public Transform _panel_List;				// Weapons that can be laid.
	public Transform _panel_Altar;				// Weapons laid on the altar.

	List<listItemWeapone> list_ListItem = new List<listItemWeapone>();
	List<listItemWeapone> list_SacriItem = new List<listItemWeapone>();

	/// <summary>
	/// Lists every owned weapon except the one being graded up.
	/// </summary>
	public void init_ui(int weaponeNumber) {
		for (int i = 0; i < GameManager.instance.weaponeManager.list_weapone_GameData.Count; i++) {
			int number = GameManager.instance.weaponeManager.list_weapone_GameData[i].weapone_number;
			if (number == weaponeNumber)
				continue;

			GameObject obj = Instantiate(_prefab_ListItem_Weapone, _panel_List);
			obj.name = "sacri_item_" + number;
			obj.GetComponent<listItemWeapone>().setSpec(number, this);
			list_ListItem.Add(obj.GetComponent<listItemWeapone>());
		}
	}

	/// <summary>
	/// Lays the weapon on the altar, or takes it back, and reports the new bonus.
	/// </summary>
	public void OnClick_SacriItem(listItemWeapone item) {
		if (list_SacriItem.Remove(item)) {
			list_ListItem.Add(item);
			item.transform.SetParent(_panel_List);
		} else {
			list_ListItem.Remove(item);
			list_SacriItem.Add(item);
			item.transform.SetParent(_panel_Altar);
		}

		_panel_Warning.GetComponent<popup_grade_up_warning>().Update_Suc_PercentText(get_BuffPercent());
	}

	float get_BuffPercent() {
		float buff = 0;
		for (int i = 0; i < list_SacriItem.Count; i++) {
			int number = list_SacriItem[i].weaponeNumber;
			WeaponeData _weaponeData = GameManager.instance.weaponeManager.GetWeaponeData(number);
			WeaponeGradeData _gradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(number));
			buff += _weaponeData.grade_up_buff * _gradeData.grade_up_buff;
		}
		return buff;
	}

	/// <summary>
	/// Empties the list and the altar; no weapon is lost.
	/// </summary>
	public void DestroyAll() {
		for (int i = 0; i < list_ListItem.Count; i++)
			Destroy(list_ListItem[i].gameObject);
		for (int i = 0; i < list_SacriItem.Count; i++)
			Destroy(list_SacriItem[i].gameObject);

		list_ListItem.Clear();
		list_SacriItem.Clear();
	}

	/// <summary>
	/// 승급 비용이 지불된 후 제단의 무기 파괴.
	/// </summary>
	public void Destroy_SacriItems() {
		for (int i = 0; i < list_SacriItem.Count; i++)
			GameManager.instance.weaponeManager.DestroyWeapone(list_SacriItem[i].weaponeNumber);

		DestroyAll();
	}
}
