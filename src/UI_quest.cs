/*
 * Builds the quest list, creating one item per quest from a shared prefab under one panel. Daily
 * items come from all quest data of type 1, kept once per quest number. Main items come from the
 * quest manager's activated list, and calling initMainQuest again adds newly activated ones. Both
 * sets are sorted by reward type and reordered as siblings. Only one set shows at a time, and
 * DailyState remembers which. The epic tutorial popup is tried at most once per instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_quest : MonoBehaviour {
	public Transform _panel;                              // Main Panel of Quest.
	public GameObject _pos_Center;                // popup's poisiont object.

	public GameObject _prefab_ListItem_Quest;    // Quest List item prefab.

	public List<listItemQuest> list_DailyQuestObject;    // Daily Quest Container.
	public List<listItemQuest> list_MainQuestObject;     // Main Quest Container.

	public Button _btn_Daily;
	public Button _btn_Main;

	/// <summary>
	/// This is true while the daily tab is shown; OnVisibleUpdate and Update_CurListItems read it
	/// to pick the list.
	/// </summary>
	public bool DailyState;


	/// <summary>
	/// Starts true and is cleared on the first check, so the epic tutorial popup is tried only
	/// once.
	/// </summary>
	public bool m_Comment_Flag_Up = true;
	public void Start() {
		list_DailyQuestObject = new List<listItemQuest>();
		list_MainQuestObject = new List<listItemQuest>();

		initDailyQuest(); // Create Quest List Item
		initMainQuest();

		setMainQuest();
	}

	/// ▣ Show Epic Quest Tutorial Text Popup.
	public void Show_Epic_Character_Comment() {
		// 에픽의 최신 정보 가져오기.
		QuestData data = GameManager.instance.questManager.get_QuestDataByEpicLevel();

		if (data != null)
			if (data.character_comment != "0") {
				GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_CharacterComment);
				GameManager.instance.uiManager.Popup_CharacterComment.GetComponent<popup_character_comment>().setTutorData(data.quest_number);
			}
	}

	public void Check_EpicMission_ExplainComment() {
		// 첫 접근이 아니라면 리턴.
		if (!m_Comment_Flag_Up) {
			return;
		}

		m_Comment_Flag_Up = false;

		// 에픽의 최신 정보 가져오기.
		QuestData data = GameManager.instance.questManager.get_QuestDataByEpicLevel();

		// Only epic entries whose tutor text is not "0" open the popup; the flag is already
		// cleared, so a null or non-epic result still uses up the one attempt.
		if (data != null && data.epic != 0)
			if (data.tutor_text != "0") {
				GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_EpicTutor);
				GameManager.instance.uiManager.Popup_EpicTutor.GetComponent<popup_epic_tutor>().setTutorData(data.quest_number);
			}
	}

	public void ToggleMainQuests(bool toggle) {
		for (int i = 0; i < list_MainQuestObject.Count; i++) {
			list_MainQuestObject[i].gameObject.SetActive(toggle);
		}
		// Items are refreshed only when their tab is shown; the selected tab button is white and
		// the other is grey.
		if (toggle) {
			Update_ListItems(list_MainQuestObject);
			_btn_Main.GetComponent< Image >().color = Color.white;
		} else
			_btn_Main.GetComponent<Image>().color = Color.gray;
	}

	public void ToggleDailyQuests(bool toggle) {
		for (int i = 0; i < list_DailyQuestObject.Count; i++) {
			list_DailyQuestObject[i].gameObject.SetActive(toggle);
		}
		if (toggle) {
			Update_ListItems(list_DailyQuestObject);
			_btn_Daily.GetComponent<Image>().color = Color.white;
		} else
			_btn_Daily.GetComponent<Image>().color = Color.gray;
	}

	public void Sorting_Exist_DailyQuestItems() {
		// list Sorting.
		list_DailyQuestObject.Sort(delegate (listItemQuest A, listItemQuest B) {
			if (A._csvData.reward_type > B._csvData.reward_type)
				return 1;
			else if (A._csvData.reward_type < B._csvData.reward_type)
				return -1;
			else
				return 0;
		});

		// Walking backwards and moving each item to the front keeps the list order at the top of
		// the panel: for A, B, C, C goes first, then B before it, then A, giving A, B, C.
		for (int i = list_DailyQuestObject.Count - 1; i >= 0; i--)
			list_DailyQuestObject[i].transform.SetAsFirstSibling();
	}

	public void Update_CurListItems() {
		if (DailyState)
			Update_ListItems(list_DailyQuestObject);
		else
			Update_ListItems(list_MainQuestObject);
	}

	public void initDailyQuest() {
		// Holds quest numbers that already have a row, so a repeated number in the data is
		// skipped.
		List<int> exsitList = new List<int>();

		for (int i = 0; i < GameManager.instance.questManager.list_questData.Count; i++) {
			QuestData data = GameManager.instance.questManager.list_questData[i];

			// Daily Type에서 중복 리스트가 아니라면.
			if (!exsitList.Contains(data.quest_number) && (data.type == 1)) {
				GameObject obj = Instantiate(_prefab_ListItem_Quest, _panel);
				obj.GetComponent<listItemQuest>().setListItem(data);
				list_DailyQuestObject.Add(obj.GetComponent<listItemQuest>());
				exsitList.Add(data.quest_number);
			}
		}

		Sorting_Exist_DailyQuestItems();
	}

	public void setDailyQuest() {
		DailyState = true;
		ToggleMainQuests(false);
		ToggleDailyQuests(true);
	}

	public void setMainQuest() {
		DailyState = false;
		ToggleDailyQuests(false);
		ToggleMainQuests(true);
	}

	/// <summary>
	/// ─ UI Check
	/// </summary>
	public void OnVisibleUpdate() {
		// Ui가 활성화 될 때 Daily, Main 중 마지막 선택된 Panel로 UI가 On 됩니다.
		if (DailyState)
			setDailyQuest();
		else
			setMainQuest();
		
		Check_EpicMission_ExplainComment();
	}

	/// <summary>
	/// Only drops the item from the list and reports whether it was there; its GameObject stays in
	/// the scene.
	/// </summary>
	public bool Delete_MainListItem(listItemQuest _mainListObject) {
		if (list_MainQuestObject.Remove(_mainListObject)) {
			return true;
		} else {
			return false;
		}
	}

	public void Update_ListItems(List<listItemQuest> _passedList) {
		for (int i = 0; i < _passedList.Count; i++) {
			_passedList[i].UpdateListItemSpec();
		}
	}

	public bool IsInMainQuestList(QuestData _csvData) {
		for (int i = 0; i < list_MainQuestObject.Count; i++) {
			// Matches by quest_number and refreshes the matched item before returning.
			if (list_MainQuestObject[i].GetComponent<listItemQuest>()._csvData.quest_number == _csvData.quest_number) {
				list_MainQuestObject[i].GetComponent<listItemQuest>().UpdateListItemSpec();
				return true;
			}
		}
		return false;
	}

	public void EpicItemToFirstSibling() {
		for (int i = 0; i < list_MainQuestObject.Count; i++) {
			// Each epic item is pushed to the top in list order, so with several epic items the
			// last one in the list ends up first.
			if (list_MainQuestObject[i].GetComponent<listItemQuest>()._csvData.epic != 0) {
				list_MainQuestObject[i].transform.SetAsFirstSibling();
			}
		}
	}

	public void Sorting_Exist_MainQuestItems() {
		// list Sorting.
		list_MainQuestObject.Sort(delegate (listItemQuest A, listItemQuest B) {
			if (A._csvData.reward_type > B._csvData.reward_type)
				return 1;
			else if (A._csvData.reward_type < B._csvData.reward_type)
				return -1;
			else
				return 0;
		});

		for (int i = list_MainQuestObject.Count - 1; i >= 0; i--)
			list_MainQuestObject[i].transform.SetAsFirstSibling();
	}

	public int initMainQuest() {
		int count = 0;
		// The activated list is rebuilt before it is read.
		GameManager.instance.questManager.Update_SetActiveMainQuestList();

		for (int i = 0; i < GameManager.instance.questManager.list_ActivatedMainQuest.Count; i++) {
			QuestData data = GameManager.instance.questManager.list_ActivatedMainQuest[i];
			// Main Type에서 중복 리스트가 아니라면.
			if (!IsInMainQuestList(data)) {
				GameObject obj = Instantiate(_prefab_ListItem_Quest, _panel);
				obj.GetComponent<listItemQuest>().setListItem(data);

				list_MainQuestObject.Add(obj.GetComponent<listItemQuest>());
				count++;
			}
		}

		Sorting_Exist_MainQuestItems();
		EpicItemToFirstSibling();
		// Refreshes whichever tab DailyState marks, which is not always the main one.
		Update_CurListItems();

		// Returns one less than the number of new items: three added gives 2, and none gives -1.
		count--;
		return count;
	}
}
