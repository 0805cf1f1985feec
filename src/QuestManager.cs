/*
 * Runs quests: parses the quest CSV, keeps which quests are done and the counters their conditions
 * compare against, and reports progress. Awake loads both binary save files, or makes defaults,
 * before building list_cur_Regist_Mission, which depends on the saved epic level. Start fills the
 * active main quest list, starts the three-second play time and save loop, and may open the tutor
 * popup. Game code reports events through UpdateQuestCondition, which for most types stops
 * counting once no open quest needs more. check_Condition_Complete turns a counter into a ratio
 * and alerts the first time it reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour
{
	[HideInInspector]
  public List<Dictionary<string, object>> quest_csv_data;
	[HideInInspector]
	public List<QuestData> list_questData;
	[HideInInspector]
	public List<QuestData> list_ActivatedMainQuest;
	[HideInInspector]
	public List<QuestSaveData> list_questSaveData;
	[HideInInspector]
	public QuestConditionSaveData _questConditionSaveData;
	public List<QuestConditionStackState> list_cur_Regist_Mission;
	private bool _firstBoot = true;
	[HideInInspector]
	public QuestConditionSaveData QuestConditionSaveData
	{
		get { return _questConditionSaveData; }
	}

  private void Awake()
  {
	  list_cur_Regist_Mission = new List<QuestConditionStackState>();

	  list_ActivatedMainQuest = new List<QuestData>();
	  list_questSaveData = LoadQuestSaveData();
	  if (list_questSaveData == null) {
		  list_questSaveData = new List<QuestSaveData>();
		  SaveQuestSaveData();
	  }
	  _questConditionSaveData = LoadQuestConditionData();
	  if (_questConditionSaveData == null) {
			_questConditionSaveData = new QuestConditionSaveData();
			_questConditionSaveData._dungeonClearCount = 0;
			_questConditionSaveData._monsterKillCount = 0;
			_questConditionSaveData._playTime = 0;
			SaveQuestConditionData();
	  }

	  setting_QuestData();
	  update_ListCurRegistMission();
  }

  private void Start()
  {
	  Update_SetActiveMainQuestList();
	  StartCoroutine("StartQuestConditionSave");
	  setEpicTutorPopup(get_QuestDataByEpicLevel());
  }

  public void Update_SetActiveMainQuestList() {
		list_ActivatedMainQuest.Clear();
		for (int i = 0; i < list_questData.Count; i++) {
			// Main quests are CSV rows of type 2; Check_Can_Add_MainQuest decides which of them
			// count as active.
			if (Check_Can_Add_MainQuest(list_questData[i]))
			{
				list_ActivatedMainQuest.Add(list_questData[i]);
			}
		}    
  }

  /// <summary>
  /// Returns true at the first active main quest with a ratio of 1 or more; because
  /// check_Condition_Complete can show the alert, calling this may open it.
  /// </summary>
  public bool Check_MainQuestComplete() {
	  for (int i = 0; i < list_ActivatedMainQuest.Count; i++) {
		  if (check_Condition_Complete(list_ActivatedMainQuest[i]) >= 1) {
			  return true;
		  }
	  }
		
	  return false;
  }

	/// <summary>
	/// Dungeon clears (9) are kept per dungeon, so they also match on the dungeon number; for other
	/// types dungeon_number is ignored.
	/// </summary>
	public QuestConditionStackState GetQuestConditionStackState(int condition_number, int dungeon_number = 0) {
		for (int i = 0; i < list_cur_Regist_Mission.Count; i++) {
			//던전 클리어 조건은 던전별로 등록
			if (list_cur_Regist_Mission[i].condition_number == condition_number
				&& (condition_number != 9 || list_cur_Regist_Mission[i].condition_need == dungeon_number)) {
				return list_cur_Regist_Mission[i];
			}
		}
		return null;
	}
	//현재 진행 가능한 요구조건 리스트 갱신
	public void update_ListCurRegistMission()
	{
		// Rebuilt from scratch each time, merging open main quests into one entry per condition
		// type, or per dungeon for type 9, that keeps the largest targets. Example: open kill
		// quests needing 100 and 300 leave one kill entry with condition_need 300.
		list_cur_Regist_Mission.Clear();
		for (int i = 0; i < list_questData.Count; i++)
		{
			QuestData _data = list_questData[i];
			if (_data.type == 2)
			{
				QuestSaveData _saveData = getQuestSaveData(_data.quest_number);
				//퀘스트가 완료한 상황이 아닌 경우
				if (_saveData == null || _saveData._questComplete == false)
				{
					// Same epic rule as Check_Can_Add_MainQuest: a quest counts once the epic
					// level reaches its quest_sub_number, or when its epic equals the current
					// level.
					if(_data.quest_sub_number <= QuestConditionSaveData._epicLevel || _data.epic == QuestConditionSaveData._epicLevel)
					{
						//요구조건이 등록이 되어 있지
						if (GetQuestConditionStackState(_data.need_type, _data.need) == null)
						{
							QuestConditionStackState _state = new QuestConditionStackState();
							_state.condition_number = _data.need_type;
							_state.condition_need = _data.need;
							_state.condition_sub_need = _data.need_sub;
							list_cur_Regist_Mission.Add(_state);
						}
						//요구조건이 등록된 상황
						else
						{
							//기존에 등록된 요구조건의 값이 퀘스트 값보다 낮은 경우에만 업데이트 처리
							if (GetQuestConditionStackState(_data.need_type, _data.need).condition_need < _data.need)
								GetQuestConditionStackState(_data.need_type, _data.need).condition_need = _data.need;
							if (GetQuestConditionStackState(_data.need_type, _data.need).condition_sub_need < _data.need_sub)
								GetQuestConditionStackState(_data.need_type, _data.need).condition_sub_need = _data.need_sub;
						}
					}
				}
			}
		}
	}

	public QuestData get_QuestDataByEpicLevel() {
		for(int i=0; i<list_questData.Count; i++) {
			QuestData _data = list_questData[i];
			// Rows are sorted by descending epic, so this returns the first matching row in that
			// order, or null when no quest has this epic.
			if (_data.epic == QuestConditionSaveData._epicLevel) {
				return _data;
			}
		}
		return null;
	}
	public void QuestComplete_Save(int questNumber)
	{
		QuestSaveData _saveData = getQuestSaveData(questNumber);
		if (_saveData == null)
		{
			_saveData = new QuestSaveData();
			_saveData.quest_number = questNumber;
			list_questSaveData.Add(_saveData);
		}
		_saveData._questComplete = true;

		QuestData _questData = getQuestCsvData(questNumber);
		// Finishing an epic quest raises the epic level. The change is held in memory until the
		// next SaveQuestConditionData, such as the one in the three-second loop.
		if(_questData.epic != 0)
		{
			QuestConditionSaveData.Update_EpicLevel();
		}

		SaveQuestSaveData();

		// Rebuilds the mission list so the finished quest's targets drop out and quests unlocked
		// by a new epic level come in.
		update_ListCurRegistMission();
	}
	public QuestData getQuestCsvData(int questNumber)
	{
		for (int i = 0; i < list_questData.Count; i++)
		{
			QuestData _data = list_questData[i];
			if (_data.quest_number == questNumber)
			{
				return list_questData[i];
			}
		}
		return null;
	}
	public int Get_QuestConditionData(QuestConditionStackState state)
	{
		switch(state.condition_number)
		{
			//중복 [플레이타임]
			case 1:
				// Play time is stored in seconds and compared in minutes: 150 seconds count as 2.
				return _questConditionSaveData._playTime / 60;
			//중복 [무기 세트]
			case 2:
				return _questConditionSaveData._weaponeSetCount;
			//중복 [무기 최고 등급]
			case 3:
				return _questConditionSaveData._weaponeGrade;
			//1회성 [던전 클리어 카운트]
			case 9:
				// Here condition_need carries the dungeon number, not a target.
				return _questConditionSaveData.GetDungeonClearCount(state.condition_need);
			//중복 [몬스터 처치 카운트]
			case 4:
				return _questConditionSaveData._monsterKillCount;
			//1회성 [메인 스테이지]
			case 5:
				return _questConditionSaveData._ClearStage;
			//중복 [모든 던전 클리어 수] 1증가값, 퀘스트: 80
			case 6:
				return _questConditionSaveData._dungeonClearCount;
			//중복 [메인 화면 터치] 
			case 7:
				return _questConditionSaveData._MainTouchCount;
			//중복 [포션 사용 카운트]
			case 8:
				return _questConditionSaveData._potionUseCount;

			// Types 10 and 16 have no counter here; get_CurValue reads type 10 from the weapon set
			// manager instead.
			case 10:
				return 0;

			//중복 [공격 업그레이드]
			case 11:
				return _questConditionSaveData._AttackUpgradeLevel;
			case 12:
				return _questConditionSaveData._PlayerEngineLevel;
			case 13:
				return _questConditionSaveData._GearMixCount;
			case 14:
				return _questConditionSaveData._GearGradeLevel;

			//중복 [일반 퀘스트 모두 완료]
			case 15:
				return _questConditionSaveData._NormalQuestClearCount;

			case 16:
				return 0;

			//중복 [메인 화면 터치] 반복
			case 17:
				return _questConditionSaveData._RepeatTouchCount;
			//중복 [몬스터 처치] 반복
			case 18:
				return _questConditionSaveData._monsterKillCountForRepeat;
		}
		return 0;
	}
	public QuestSaveData getQuestSaveData(int questNumber)
	{
		for (int i = 0; i < list_questSaveData.Count; i++)
		{
			QuestSaveData _saveData = list_questSaveData[i];
			if (_saveData.quest_number == questNumber)
			{
				return list_questSaveData[i];
			}
		}
		return null;
	}
	public void setting_QuestData()
	{
		quest_csv_data = CSVReader.Read("quest");
		list_questData = new List<QuestData>();
		for (var i = 0; i < quest_csv_data.Count; i++)
		{
			Dictionary<string, object> _data = quest_csv_data[i];
			QuestData _questData = new QuestData();
			_questData.quest_number = int.Parse(_data["quest_number"].ToString());
			_questData.quest_sub_number = int.Parse(_data["quest_sub_number"].ToString());
			_questData.name = _data["name"].ToString();
			_questData.need_type = int.Parse(_data["need_type"].ToString());
			_questData.need = int.Parse(_data["need"].ToString());
			_questData.need_sub = int.Parse(_data["need_sub"].ToString());
			_questData.reward_type = int.Parse(_data["reward_type"].ToString());
			_questData.reward = int.Parse(_data["reward"].ToString());
			_questData.type = int.Parse(_data["type"].ToString());
			_questData.epic = int.Parse(_data["epic"].ToString());
			_questData.tutor_text = _data["tutor_text"].ToString();
			_questData.character_img_number = int.Parse(_data["character_image_number"].ToString());
			_questData.character_comment = _data["character_text"].ToString();

			list_questData.Add(_questData);
		}

		// Sorts by epic, highest first; rows with the same epic keep no guaranteed order.
		list_questData.Sort(delegate(QuestData A, QuestData B) {
			if(A.epic < B.epic) return 1;
			else if(A.epic > B.epic) return -1;
			else return 0;
			});
	}

	public bool Check_Can_Add_MainQuest(QuestData _csvData) {
		if (_csvData.type != 2)
		{
			return false;
		}

		QuestSaveData _saveData = GameManager.instance.questManager.getQuestSaveData(_csvData.quest_number);
		if (_saveData != null && _saveData._questComplete)
		{
			return false;
		}

		int _epicLevel = GameManager.instance.questManager._questConditionSaveData._epicLevel;

		if (_csvData.epic == _epicLevel)
		{
			return true;
		}

		// Quests of another epic are active once their quest_sub_number is at or below the current
		// epic level. Example: at epic level 2, a quest with quest_sub_number 3 is held back.
		if(_csvData.quest_sub_number > _epicLevel)
		{
			return false;
		}
		return true;
	}
	public void SaveQuestSaveData()
	{
		// This also runs from Awake, so it allows GameManager.instance to be null and still
		// writes.
		if (GameManager.instance != null && GameManager.instance.SaveLock)
		{
			return;
		}
		BinaryFormatter _bf = new BinaryFormatter();
		FileStream _fs = File.Create(Application.persistentDataPath + "/questSaveData.gd");
		_bf.Serialize(_fs, list_questSaveData);
		_fs.Close();
	}
	public List<QuestSaveData> LoadQuestSaveData()
	{
		if (File.Exists(Application.persistentDataPath + "/questSaveData.gd"))
		{
			BinaryFormatter _bf = new BinaryFormatter();
			FileStream _fs = File.Open(Application.persistentDataPath + "/questSaveData.gd", FileMode.Open);
			try
			{
				// Content of another type gives null through as, and a SerializationException also
				// gives null; in both cases Awake starts a fresh list.
				return _bf.Deserialize(_fs) as List<QuestSaveData>;
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				return null;
			}
			finally
			{
				_fs.Close();
			}
		}
		else
			return null;
	}

	IEnumerator StartQuestConditionSave()
	{
		while (true)
		{
			// Every three seconds this adds three seconds of play time, a type that skips the
			// open-quest check, and then saves the counters.
			yield return new WaitForSeconds(3);
			UpdateQuestCondition((int)quest_condition_type.playTime, 3, true);
			SaveQuestConditionData();
		}
	}
	public void SaveQuestConditionData()
	{
		if (GameManager.instance != null && GameManager.instance.SaveLock && _questConditionSaveData != null)
		{
			return;
		}
		BinaryFormatter _bf = new BinaryFormatter();
		FileStream _fs = File.Create(Application.persistentDataPath + "/questConditionData.gd");
		_bf.Serialize(_fs, _questConditionSaveData);
		_fs.Close();
	}
	public QuestConditionSaveData LoadQuestConditionData()
	{
		if (File.Exists(Application.persistentDataPath + "/questConditionData.gd"))
		{
			BinaryFormatter _bf = new BinaryFormatter();
			FileStream _fs = File.Open(Application.persistentDataPath + "/questConditionData.gd", FileMode.Open);
			try
			{
				return _bf.Deserialize(_fs) as QuestConditionSaveData;
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				return null;
			}
			finally
			{
				_fs.Close();
			}
		}
		else
			return null;
	}

	public float getQuestConditionPercent(int conditionNumber)
	{
		return 0;
	}
	/// <summary>
	/// Returns true while a registered target is still above the current value, meaning the
	/// condition still needs progress. It returns false when the target is met or no open quest
	/// registered the condition. Dungeon clears compare against condition_sub_need, the clear
	/// target.
	/// </summary>
	public bool Check_ConditionStackStatus(int conditionNumber, int dungeonNumber = 0) {
		QuestConditionStackState state = GetQuestConditionStackState(conditionNumber, dungeonNumber);
		if(state == null) {
			return false;
		}

		int value = Get_QuestConditionData(state);
		//던전 클리어 횟수의 경우는 서브 넘버 기준으로 진행
		if (conditionNumber == 9)
		{
			if (state.condition_sub_need > value)
				return true;
			else
				return false;
		}
		//나머지 퀘스트 조건은 Need 기준으로 진행
		else
		{
			if (state.condition_need > value)
				return true; else return false;
		}
	}
	public void UpdateQuestCondition(int conditionNumber, int value, bool up)
	{
		if (!up)
		{
			// A decrease is applied as a negative value and skips the open-quest check.
			value = value * -1;
		}
		else
		{
			// These types always count, even when no open quest needs them. Any other type counts
			// only while Check_ConditionStackStatus reports that progress is still needed; for
			// type 9, value is passed as the dungeon number.
			if (conditionNumber == 1 || conditionNumber == 17
				|| conditionNumber == 6 || conditionNumber == 18
				|| conditionNumber == 15 || conditionNumber == 12)
			{
				//1. 중복 플레이타임 (20190725)
				//2. 중복 반복 터치 카운트
				//3. 중복 모든 던전 클리어 수
				//4. 중복 몬스터 킬 수
				//5. 일반 퀘스트 모두 완료
				//6. 중복 엔진 강화 레벨
			}
			else
			{
				//쿼리 조건 정보가 있는지 체크
				if (Check_ConditionStackStatus(conditionNumber, value) == false)
					return;
			}
		}


		// Types 2, 3, 5 and 14 keep the highest value reported, and type 12 takes the latest
		// value. Types 9 and 20 read value as a dungeon or grade number and add one to its record,
		// and the remaining counters add value.
		switch (conditionNumber)
		{
			//중복 플레이타임
			case 1:
				// Decreases are given in minutes and turned into seconds: a value of 2 with up
				// false removes 120 seconds.
				if (value < 0)
					value = value * 60;
				_questConditionSaveData._playTime += value;
				break;
			//중복 무기 세트 개수
			case 2:
				if (_questConditionSaveData._weaponeSetCount < value)
					_questConditionSaveData._weaponeSetCount = value;
				break;
			//중복 무기 강화 등급별
			case 3:
				if (_questConditionSaveData._weaponeGrade <= value)
				{
					_questConditionSaveData._weaponeGrade = value;
				}
				break;
			case 20:
				_questConditionSaveData.UpdateWeaponeGradeUpFailCount(value);
				break;

			//1회성 [던전 클리어 카운트]
			case 9:
				_questConditionSaveData.AddDungeonClearCount(value);
				break;

			//중복 몬스터 킬 수
			case 4:
				_questConditionSaveData._monsterKillCount += value;
				break;
			//메인 스테이지
			case 5:
				if (_questConditionSaveData._ClearStage < value)
				{
					_questConditionSaveData._ClearStage = value;
				}
				break;
			//중복 모든 던전 클리어 수
			case 6:
				_questConditionSaveData._dungeonClearCount += value;
				break;

			//중복 메인 화면 터치
			case 7:
				_questConditionSaveData._MainTouchCount += value;
				break;
			//중복 포션 사용 카운트
			case 8:
				_questConditionSaveData._potionUseCount += value;
				break;

			//중복 몬스터 스테이지 레벨
			case 11:
				_questConditionSaveData._AttackUpgradeLevel += value;
				break;
			//중복 엔진 강화 레벨
			case 12:
				_questConditionSaveData._PlayerEngineLevel = value;
				break;
			//중복 장비 튜닝
			case 13:
				_questConditionSaveData._GearMixCount += value;
				break;
			//1회성 [장비 등급]
			case 14:
				if (_questConditionSaveData._GearGradeLevel < value)
				{
					_questConditionSaveData._GearGradeLevel = value;
				}
				break;

			//중복 [일반 퀘스트 모두 완료]
			case 15:
				_questConditionSaveData._NormalQuestClearCount += value;
				break;
			case 16:
				break;

			//중복 [메인 화면 터치 카운트]
			case 17:
				_questConditionSaveData._RepeatTouchCount += value;
				break;
			//중복 [몬스터 처치]
			case 18:
				_questConditionSaveData._monsterKillCountForRepeat += value;
				break;
		}
	}

	/// <summary>
	/// Builds a temporary state from this quest row rather than the merged entry, so the value
	/// reflects this quest's own need.
	/// </summary>
	public int get_CurValue(QuestData _csvData) {
		QuestConditionStackState _state = new QuestConditionStackState();
		_state.condition_number = _csvData.need_type;
		_state.condition_need = _csvData.need;
		_state.condition_sub_need = _csvData.need_sub;

		int _curValue = 0;

		//반복 퀘스트의 경우 처리
		if (_csvData.type == 1)
		{
			//반복 terh
			if (_csvData.need_type == 7)
			{
				// Repeat quests (type 1) read the separate repeat counters: main screen touches
				// (7) from 17 and monster kills (4) from 18.
				_state.condition_number = 17;
				_curValue = GameManager.instance.questManager.Get_QuestConditionData(_state);
				return _curValue;
			}
			//반복 mkc
			else if (_csvData.need_type == 4)
			{
				_state.condition_number = 18;
				_curValue = GameManager.instance.questManager.Get_QuestConditionData(_state);
				return _curValue;
			}
		}

		if (_csvData.need_type == 9)
		{
			_curValue = GameManager.instance.questManager._questConditionSaveData.GetDungeonClearCount(_csvData.need);
		}
		else if (_csvData.need_type == 10)
		{
			// For types 10, 19 and 21, need names a set, dungeon or weapon, and GetCondition takes
			// need_sub as the target.
			_curValue = GameManager.instance.weaponeSetManager.check_HaveSetCount(_csvData.need);
		}
		else if (_csvData.need_type == 21)
		{
			Weapone_SavedGameData _save_data = GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(_csvData.need);
			if(_save_data != null) {
				_curValue = _save_data.weapone_best_grade_number;
			} else {
				_curValue = 0;
			}
		}
		else if (_csvData.need_type == 2)
		{
			_curValue = GameManager.instance.weaponeSetManager.get_SetCompleteMaxCount();
		}
		else if ( _csvData.need_type == 20 ) {
			_curValue = _questConditionSaveData.GetGradeUpFailCount(_csvData.need);
		}
		else if ( _csvData.need_type == 19 ) {
			dungeonSave _save = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData(_csvData.need);
			if(_save != null) {
				// Progress for type 19 is clear_level minus 1: a saved clear_level of 4 reports 3,
				// and no save reports 0.
				return _save.clear_level-1;
			}
			return 0;
		}
		else
		{
			_curValue = Get_QuestConditionData(_state);
		}
		return _curValue;
	}

	public int GetCondition(QuestData _csvData) {
		// For these types need is an identifier, so the target is need_sub; every other type uses
		// need as the target.
		if(_csvData.need_type == 9 || _csvData.need_type == 10 || _csvData.need_type == 19  || _csvData.need_type == 21) {
			return _csvData.need_sub;
		} else {
			return _csvData.need;
		}
	}

	public void setEpicTutorPopup(QuestData _questData) {
		if(_questData == null) return;
		// A tutor_text of "0" marks a quest with no tutorial.
		if (_questData.tutor_text != "0")
		{
			GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_CharacterComment);
			GameManager.instance.uiManager.Popup_CharacterComment.GetComponent<popup_character_comment>().setTutorData(_questData.quest_number);
		}   
	}
	public float check_Condition_Complete(QuestData _csvData)
	{
		int _curValue = get_CurValue(_csvData);
		float _ratio = 0;
		float _need = GetCondition(_csvData);
		
		// A current value of 0 or a target of 0 reports 0 progress and never triggers the alert.
		// Example: 150 of 300 gives 0.5.
		if (_curValue == 0 || _need == 0)
		{
			return 0;
		}
		else
		{
			_ratio = ((float)_curValue / (float)GetCondition(_csvData));
			// For type 20 any recorded failure counts as complete, so the ratio is raised to 1.
			if (_csvData.need_type == 20 && _ratio > 0) {
				_ratio = 1;
			}
			// Condition_Complete keeps the alert from showing again for this quest during the same
			// run.
			if (_ratio >= 1 && _csvData.Condition_Complete == false )
			{
				_csvData.Condition_Complete = true;
				GameManager.instance.popupManager.popup_Quest_Complete_Alert.GetComponent<popup_Alert_QuestComplete>().show_QuestAlert(_csvData);
			}
			return _ratio;
		}
	}
}
