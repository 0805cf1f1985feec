/*
 * Runs step-by-step tutorials read from the tutorial CSV. Set_TutorData picks the tutor for an
 * epic number and collects its steps, and setTutor shows each step over a black overlay. Real UI
 * buttons register through Update_Button_List. Each step copies its registered button's sprite,
 * text and click event onto a fake overlay button, and every click advances through
 * OnClick_FakeButton. When the steps run out, ClearTutor records the tutor as done and pays its
 * jewel reward. Progress is the highest cleared tutor number, kept as JSON in tutorialSaveData.gd.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the tutorial CSV; each row is one step of one tutor.
/// </summary>
[Serializable]
public class Tutor_CsvData
{
	public int tutor_number;
	public int step_number;
	public string content;
	public string highlight_ui_name;
	public double reward_jewel;
	public int touch_limit;
	public int appear_epic_number;
	public string message;
}

[Serializable]
public class TutorSaveData
{
	/// <summary>
	/// Highest tutor number cleared; 0 means none.
	/// </summary>
	public int ClearTutorNumber;

	public TutorSaveData()
	{
		ClearTutorNumber = 0;

	}
	public bool Update_ClearTutorNumber(int TutorNumber)
	{
		// Only raises the value: with 2 saved, a call with 1 or 2 returns false and keeps 2, while
		// a call with 3 stores 3 and returns true.
		if(this.ClearTutorNumber < TutorNumber)
		{
			this.ClearTutorNumber = TutorNumber;
			return true;
		}
		return false;
	}
}
public class TutorialManager : MonoBehaviour
{
	
	public GameObject Tutor_Pointer;
	/// <summary>
	/// True from the point Set_TutorData starts a tutor until ClearTutor; fake button clicks are
	/// ignored while false.
	/// </summary>
	public bool _isTutorPlaying;

	public TutorSaveData _saveData;

	public GameObject _temp_FingerSave;

	[HideInInspector]
	public List<Button_Tutor_SetUp> list_button_tutor_setup;

	[HideInInspector]
	public List<Dictionary<string, object>> tutorial_csv_data;

	[HideInInspector]
	public List<Tutor_CsvData> list_tutorData;

	/// <summary>
	/// Index of the next step in list_CurActiveTutorialData; setTutor post-increments it.
	/// </summary>
	int cur_tutor_index;

	/// <summary>
	/// The overlay's fake button for the current step; ClearTutor uses its position for the reward
	/// popup.
	/// </summary>
	Button _tutor_TransButton;

	public string[] str_array_tutor_btns = new string[]{
		"btn_gear_first"
		, "btn_gear_second"
		, "btn_main_ui_enhance"
		, "btn_potion_attack_enhance"
		, "btn_player_attack_enhance"
		, "icon_weapone_basic_body_pistol"
		, "icon_weapone_basic_body_pistol_equipt"
		, "icon_weapone_basic_head_pistol"
		, "btn_gear_equipt"
		, "btn_ui_gear_setting_mix"
		, "btn_dungeon_setting_level_up"
		, "btn_main_ui_dungeon"
		, "btn_grade_up_by_Gold"
		, "btn_inventory_body_slot"
		, "btn_stage_lock"
		, "btn_stage_lock_delete"
		, "btn_stage_init"
		, "btn_inventory_face_slot"
		, "btn_main_ui_inventory"
		, "btn_main_ui_mission"
		, "btn_dungeon_enter_by_ticket"
		, "btn_stage_init_popup_no"
		, "btn_weapone_setting_gear_mix"
		, "btn_gear_mix"
		, "slot_face_gear_first"
		, "attack_enhance_gear"
		, "critical_enhance_gear"
		,"screen"};

	void Awake()
	{
		this._saveData = this.LoadTutorialSaveData();

		if(_saveData == null)
		{
			_saveData = new TutorSaveData();
			SaveTutorialData();
		}
		
		// Created in Awake, so buttons registering from their Start find the list ready.
		list_button_tutor_setup = new List<Button_Tutor_SetUp>();
		
		this.SetTutorialData();
	}
	
	public void SetPointer()
	{
		
	}

	public void Update_Button_List(Button_Tutor_SetUp _setUp_Btn)
	{
		// Repeated registration of the same button is ignored.
		if(!list_button_tutor_setup.Contains(_setUp_Btn))
		{
			list_button_tutor_setup.Add(_setUp_Btn);
		}
	}
	public Button_Tutor_SetUp get_TutorButton(string id)
	{
		// Returns the first registered button with that id, or null.
		for(int i=0;i<list_button_tutor_setup.Count;i++)
		{
			if(list_button_tutor_setup[i].String_TutorBtn_Id.Equals(id))
			{
				return list_button_tutor_setup[i];
			}
		}
		
		return null;
	}
	

	public void SetTutorialData()
	{
		tutorial_csv_data = CSVReader.Read("tutorial");

		list_tutorData = new List<Tutor_CsvData>();
        for (int i = 0; i < tutorial_csv_data.Count; i++)
        {
			Dictionary<string, object> data = tutorial_csv_data[i];
			Tutor_CsvData temp_tutor = new Tutor_CsvData();

			temp_tutor.tutor_number = int.Parse(data["tutor_number"].ToString());
			temp_tutor.step_number = int.Parse(data["step_number"].ToString());
			temp_tutor.content = data["content"].ToString();
			temp_tutor.highlight_ui_name = data["highlight_ui_name"].ToString();
			// Invariant culture makes '.' the decimal separator whatever the device locale; any
			// numeric field that fails to parse throws and stops the load.
			temp_tutor.reward_jewel = double.Parse(data["reward_jewel"].ToString(), CultureInfo.InvariantCulture);
			temp_tutor.touch_limit = int.Parse(data["touch_limit"].ToString());
			temp_tutor.appear_epic_number = int.Parse(data["appear_epic_number"].ToString());
			temp_tutor.message = data["message"].ToString();
			
			list_tutorData.Add(temp_tutor);
        }
		
	}

	public void Update_Tutor_TouchCount()
	{
	}
	
	IEnumerator FirstTutorTimer()
	{
		// The first step's pointer blinks for four seconds, then the next step shows without a
		// click.
		yield return new WaitForSeconds(4.0f);

		this.setTutor();

	}
	
	public void setTutor()
	{
		if(this.list_CurActiveTutorialData == null)
		{
			return;
		}

		// Post-increment: the step shown is at the old index, and cur_tutor_index equals Count
		// once the last step is shown.
		Tutor_CsvData _curTutorData = list_CurActiveTutorialData[cur_tutor_index++];

		GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_tutor_black);
		
		// A "screen" step shows only the black overlay.
		if(_curTutorData.highlight_ui_name != "screen")
		{

			// Step 1 of tutor 1 shows the blinking finger with its message and advances by timer
			// instead of by click.
			if(_curTutorData.tutor_number == 1 && _curTutorData.step_number == 1)
			{
				GameManager.instance.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>().Hide_All_Icon();

				this._temp_FingerSave = GameManager.instance.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>()._object_FingerPointer;
				_temp_FingerSave.GetComponentInChildren<Text>().text = _curTutorData.message;
				this._temp_FingerSave.gameObject.SetActive(true);
				this._temp_FingerSave.GetComponent<Animator>().Play("Test_Blinking");
				this.StartCoroutine(FirstTutorTimer());
				return;
			}
			// highlight_ui_name must match a registered button id; a missing one leaves
			// _targetButton null, and the sprite copy below then throws.
			Button_Tutor_SetUp _targetButton = this.get_TutorButton(_curTutorData.highlight_ui_name);
			
			GameManager.instance.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>().Hide_All_Icon();
			
			// The fake button is picked by tutor number and step_number minus one.
			_tutor_TransButton = GameManager.instance.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>().GetTutorButton(_curTutorData.tutor_number,_curTutorData.step_number-1).GetComponent<Button>();
			
			// finger의 위치를 이동 컴포넌트 > 버튼, 1:1, 1:2, ... 2:1, 2:2, ..., finger
			
			GameObject _myFinger = GameManager.instance.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>()._object_FingerPointer;
			_myFinger.transform.position = _tutor_TransButton.transform.position;
			
						_myFinger.GetComponentInChildren<Text>().text = _curTutorData.message;
			
			_tutor_TransButton.GetComponent<btn_tutor_trans>()._finger = _myFinger;

			Image imgComponent = _targetButton.GetComponent<Image>();
			
			_tutor_TransButton.GetComponent<Image>().sprite = imgComponent.sprite;
			_tutor_TransButton.GetComponent<btn_tutor_trans>().Start_Animation();
			
			// Text를 얻어와서 부착 > 오브젝트에 자체적으로 필요하기 때문에 불가피 하단에서 추가함. 
			if(_targetButton.GetComponentInChildren<Text>() != null  && _tutor_TransButton.GetComponentInChildren<Text>() != null)
			{
				_tutor_TransButton.GetComponentInChildren<Text>().text = _targetButton.GetComponentInChildren<Text>().text;
			}
			// btn_tutor_trans 에 버튼이 눌렸을 시, 튜토리얼 달성 표시. 즉, 가짜버튼을 눌리게 하여, 2중클릭을 방지. 
			_tutor_TransButton.onClick.RemoveAllListeners();
			// UnityEvent is a reference type, so the fake button now shares the real button's
			// event object. A click runs the real action, and the listener added below also lands
			// on the real button's event. Removing before adding keeps a single copy when a step
			// reuses the same button.
			_tutor_TransButton.onClick = _targetButton.GetComponent<Button>().onClick;
			
			_tutor_TransButton.onClick.RemoveListener(OnClick_FakeButton);
			_tutor_TransButton.onClick.AddListener(OnClick_FakeButton);
			
		}
		
	}

	public void OnClick_FakeButton()
	{
		if(!_isTutorPlaying){ return; }

		// Equal to Count once the last step has been shown, so the last click clears the tutor.
		if(this.cur_tutor_index == this.list_CurActiveTutorialData.Count)
		{
			this.ClearTutor();
		}else
		{
			this.setTutor();
		}
	}
	public void ClearTutor()
	{
		// The last step row supplies the tutor number and the jewel reward.
		Tutor_CsvData _curTutorData = list_CurActiveTutorialData[list_CurActiveTutorialData.Count-1];
		_saveData.Update_ClearTutorNumber(_curTutorData.tutor_number);
		SaveTutorialData();
		
		GameManager.instance.effectManager.Set_RewardTrainEffect(1,1000);
		this._isTutorPlaying = false;
		cur_tutor_index = 0;
		
		
		GameManager.instance.uiManager.HideUi(GameManager.instance.uiManager.UI_Tutor_Screen_Black);
		
		GameManager.instance.resourceManager.updateJewel(_curTutorData.reward_jewel, true);
		Transform _popupDia =	Instantiate(GameManager.instance.uiManager.Popup_Jewel_Reward);
		// The reward popup appears at the fake button of the final step.
		_popupDia.GetComponent<popup_jewel_reward>().set_Popup_JewelReward(2,_curTutorData.reward_jewel, _tutor_TransButton.transform.parent, _tutor_TransButton.transform.position);

	}
	

	public void SaveTutorialData()
	{
		// Nothing is written while SaveLock is set.
		if(GameManager.instance.SaveLock)
		{
			return;
		}

		string json = JsonUtility.ToJson(_saveData);
		
		File.WriteAllText(Application.persistentDataPath + "/tutorialSaveData.gd", json);
		
	}
	
	public TutorSaveData LoadTutorialSaveData()
	{
		// Returns null for a missing file or a parse failure, and Awake then writes a fresh save;
		// other read errors propagate.
		if(File.Exists(Application.persistentDataPath + "/tutorialSaveData.gd"))
		{
			try
			{
				string json = File.ReadAllText(Application.persistentDataPath + "/tutorialSaveData.gd");
				
				return JsonUtility.FromJson<TutorSaveData>(json);
			}
			catch(ArgumentException)
			{
				return null;
			}
		}		
		return null;
	}
	
	/// <summary>
	/// Steps of the tutor now playing, in CSV order; Set_TutorData clears and refills it.
	/// </summary>
	public List<Tutor_CsvData> list_CurActiveTutorialData;
	public void Set_TutorData(int epicNumber)
	{
		Tutor_CsvData _tutor_active_level = null;
		// Takes the last row whose appear_epic_number matches, so a single tutor is chosen.
		for(int i=0;i<this.list_tutorData.Count;i++)
		{
			Tutor_CsvData _tutor = this.list_tutorData[i];
			if(_tutor.appear_epic_number == epicNumber)
			{
				_tutor_active_level = _tutor;
			}
		}

		if(_tutor_active_level == null)
		{
			return;
		}
		
		// Returns when the tutor is already cleared: with ClearTutorNumber 2, tutor 2 returns here
		// and tutor 3 plays.
		if(_saveData.ClearTutorNumber < _tutor_active_level.tutor_number)
		{
		}else
		{
			return;
		}
		
		list_CurActiveTutorialData.Clear();

		if(_tutor_active_level != null)
		{
			// Collects every row with that tutor number, in file order, as its steps.
			for(int i=0;i<list_tutorData.Count;i++)
			{
				Tutor_CsvData _tutor = list_tutorData[i];
				
				if(_tutor.tutor_number == _tutor_active_level.tutor_number)
				{
					this.list_CurActiveTutorialData.Add(_tutor);
				}
			}
		}
		
		if(this.list_CurActiveTutorialData.Count != 0)
		{
			this.cur_tutor_index = 0;
			this._isTutorPlaying = true;
			this.setTutor();
		}
		
	}
}
