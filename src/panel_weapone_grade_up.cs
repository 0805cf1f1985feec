/*
 * Drives the weapon grade-up panel, which lets the player try to raise a weapon's grade by one by
 * paying gold or jewels. setGradePanel fills in the before and after views and stores the current
 * grade data and both fees. A click first checks whether the grade is risky, which is grade 7 or
 * higher. For a risky grade it opens the warning popup, which calls back into
 * Do_GradeUp_From_WarningPopup. Otherwise it charges the fee and calls Do_GradeUp, which rolls the
 * result and starts an animation. Update waits for that animation to finish, then applies the
 * outcome and unlocks the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class panel_weapone_grade_up : MonoBehaviour {

	[Header("grade_up_panel")]
	public Image img_grade_before;
	public Image img_grade_after;

	public Text txt_before_grade_attack_percent;
	public Text txt_after_grade_attack_percent;

	public Text txt_before_grade_name;
	public Text txt_after_grade_name;

	public Text txt_success_percent_gold;
	public Text txt_success_percent_jewel;

	public Text txt_gold_grade_up_fee;
	public Text txt_jewel_grade_up_fee;

	public Button btn_grade_up_by_gold;
	public Button btn_grade_up_by_jewel;
	/// <summary>
	/// Set by setGradePanel and charged again on each attempt, so they always match the grade that
	/// was last shown.
	/// </summary>
	public float _gold_fee;
	public float _jewel_fee;
	/// <summary>
	/// Success chance as a fraction from 0 to 1, compared against a random roll in Do_GradeUp; the
	/// warning popup may replace it with a buffed value.
	/// </summary>
	public float _suc_percent;
	/// <summary>
	/// Multiplies the gold success chance to get the jewel chance, so a fusion_percent of 0.3
	/// becomes 0.6.
	/// </summary>
	public float _jewelScale = 2;

	/// <summary>
	/// Grade data for the weapon's current grade, cached by setGradePanel; every click, roll and
	/// result step reads its no, fusion_percent and price fields.
	/// </summary>
	WeaponeGradeData _curGradeData;


	/// <summary>
	/// True while a result animation is playing; the click handlers return early on it, and Update
	/// only runs its result logic while it is set.
	/// </summary>
	bool m_EffectStart;
	bool m_Success;
	/// <summary>
	/// Records which currency the last click chose, so Do_GradeUp_From_WarningPopup charges the
	/// same one after the warning popup confirms.
	/// </summary>
	bool m_GoldUp;

	int m_weaponeNumber;

	[Header("RankPanel")]
	public Text txt_best_user_name;		//최고등급 유저 이름
	public Text txt_best_user_grade_name;	//최고등급 이름
	public Image img_best_user_grade_Image;	//최고등급 이미지
	public Text txt_my_rank;			// 나의 리스트상 랭크

	[Header("Popup_Warning")]
	public GameObject Popup_Warning;
	[HideInInspector]
	public UnityEngine.UI.Button[] btn_Must_Locking;

	List<GameObject> list_ui_objects;

	/// <summary>
	/// Gathers the detail widgets into one list so that allObjectShow can toggle them all together.
	/// </summary>
	void Awake()
	{
		list_ui_objects = new List<GameObject>();

		list_ui_objects.Add(img_grade_before.gameObject);
		list_ui_objects.Add(img_grade_after.gameObject);
		list_ui_objects.Add(txt_before_grade_attack_percent.gameObject);
		list_ui_objects.Add(txt_after_grade_attack_percent.gameObject);

		list_ui_objects.Add(txt_before_grade_name.gameObject);
		list_ui_objects.Add(txt_after_grade_name.gameObject);

		list_ui_objects.Add(txt_success_percent_gold.gameObject);
		list_ui_objects.Add(txt_success_percent_jewel.gameObject);

		list_ui_objects.Add(txt_gold_grade_up_fee.gameObject);
		list_ui_objects.Add(txt_jewel_grade_up_fee.gameObject);

		list_ui_objects.Add(txt_my_rank.gameObject);
	}

	public void setGradePanel(int weaponeNumber)
	{
		//조건에 따라서 ui 표현 히하기
		m_weaponeNumber = weaponeNumber;

		//무기 정보 읽어옴
		WeaponeData weaponeData = GameManager.instance.weaponeManager.GetWeaponeData(weaponeNumber);

		//무기 등급 정보 읽어옴
		int grade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(weaponeNumber);
		// A grade of 0 hides all the details and disables both buttons; any other grade reads data
		// for both grade and grade + 1.
		if (grade != 0)
		{
			allObjectShow(true);

			//등급 정보 읽어옴
			_curGradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(grade);

			//승급될 정보도 읽어옴
			WeaponeGradeData afterGradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(grade + 1);

			//그레이드 이미지 설정
			img_grade_before.sprite = SpriteManager.getWeaponeGradeSprite(_curGradeData.no);
			img_grade_after.sprite = SpriteManager.getWeaponeGradeSprite(afterGradeData.no);

			//무기 스펙에 비례하는 등급 스펙
			WeaponeData beforeWeaponeSpec = GameManager.instance.weaponeManager.GetWeaponeSpecData(weaponeNumber);
			WeaponeData afterWeaponeSpec = GameManager.instance.weaponeManager.GetWeaponeSpecDataGivenGradenumber(weaponeNumber, afterGradeData.no);

			//승급전,승급후 데미지  값 설정
			txt_before_grade_attack_percent.text = NumberChanger.Get_Percentage_number(beforeWeaponeSpec.damage);
			txt_after_grade_attack_percent.text = NumberChanger.Get_Percentage_number(afterWeaponeSpec.damage);

			//등급 이름 설정
			txt_before_grade_name.text = _curGradeData.grade_name;
			txt_after_grade_name.text = afterGradeData.grade_name;

			//승급 확률 설정
			txt_success_percent_gold.text = NumberChanger.Get_Percentage_number(_curGradeData.fusion_percent);
			txt_success_percent_jewel.text = NumberChanger.Get_Percentage_number(_curGradeData.fusion_percent*_jewelScale);
			// 황금
			//예상 비용 설정
			_gold_fee = weaponeData.grade_up_gold * _curGradeData.fusion_price;
			//보석
			_jewel_fee = weaponeData.grade_up_jewel * _curGradeData.fusion_price;
			//등급 기호에 따른 비용 계산 ui 설정
			txt_gold_grade_up_fee.text = NumberChanger.Get_ABC_number(_gold_fee);
			txt_jewel_grade_up_fee.text = NumberChanger.Get_ABC_number(_jewel_fee);

			btn_grade_up_by_gold.interactable = true;
			btn_grade_up_by_jewel.interactable = true;


			// The rank text is handed to the network call, which fills in the player's own rank.
			GameManager.instance.networkManager.GetMYWeaponeRank(weaponeNumber, txt_my_rank);
		}
		else {

			allObjectShow(false);

			btn_grade_up_by_gold.interactable = false;
			btn_grade_up_by_jewel.interactable = false;
		}

		// The top-user widgets are hidden on every refresh, and the top-rank request below is
		// given these same widgets.
		txt_best_user_name.gameObject.SetActive (false);
		img_best_user_grade_Image.gameObject.SetActive (false);
		txt_best_user_grade_name.gameObject.SetActive (false);

		// 이전에 등록했던 무기 소멸 시킴
		Popup_Warning.gameObject.GetComponent<popup_grade_up_warning> ()._panel_Sacrifice.GetComponent<panel_sacrifice> ().DestroyAll ();

		GameManager.instance.networkManager.GetTopWeaponeRank (weaponeNumber, txt_best_user_name, img_best_user_grade_Image, txt_best_user_grade_name);
	}


	public void allObjectShow(bool flag)
	{
		for(int a =0; a < list_ui_objects.Count; a++)
		{
			list_ui_objects[a].gameObject.SetActive(flag);
		}
	}

	public void onClick_Grade_Gold_Up()
	{
		if (m_EffectStart) return;

		m_GoldUp = true;

		// The base chance is stored before the warning check because the warning popup starts from
		// this value.
		_suc_percent = _curGradeData.fusion_percent;

		// At a warning grade no currency is taken here; the popup charges it later through
		// Do_GradeUp_From_WarningPopup.
		if( ! Is_This_Warning_Grade() )
		{
			if (GameManager.instance.resourceManager.updateGold (_gold_fee, false) == true) 
			{
				//그레이드 합성 로직
				Do_GradeUp ();
			}
		}
	}


	/// <summary>
	/// 주의해야할 등급임을 확인해서 요구에 맞게 팝업 처리
	/// </summary>
	/// <returns><c>true</c>, if this warning grade was ised, <c>false</c> otherwise.</returns>
	public bool Is_This_Warning_Grade()
	{
		// On a warning grade it opens the popup with the weapon, the current chance and this
		// panel; it returns true so the caller skips the direct charge.
		if (Check_WarningGrade ()) 
		{
			Popup_Warning.gameObject.GetComponent<popup_grade_up_warning> ().SetSpec (m_weaponeNumber, _suc_percent, gameObject);
			return true;
		}

		return false;
	}

	public bool Check_WarningGrade()
	{
		// 주의해야할 등급임
		if (_curGradeData.no >= 7) 
		{
			return true;
		}
		else
		{
			return false;
		}

	}

	public void Update_WeaponePopup()
	{
		GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
		GameManager.instance.uiManager.Ui_WeaponeInventoryListUi.GetComponent<InventoryUI>().Update_CurUi();
	}

	/// <summary>
	/// Called by the popup's Yes button with the buffed chance; it returns true only when the
	/// chosen currency was charged and the roll started.
	/// </summary>
	public bool Do_GradeUp_From_WarningPopup(float cal_percent)
	{
		_suc_percent = cal_percent;

		if (m_GoldUp) 
		{
			if (GameManager.instance.resourceManager.updateGold (_gold_fee, false) == true) 
			{
				//그레이드 합성 로직
				Do_GradeUp ();

				return true;
			}
		} 

		else 
		{			
			if (GameManager.instance.resourceManager.updateJewel (_jewel_fee, false) == true) 
			{
				//그레이드 합성 로직
				Do_GradeUp ();

				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// The argument is written straight into interactable, so false disables the buttons and true
	/// enables them again.
	/// </summary>
	public void ParentButtonLocking(bool Locking)
	{
		for (int i = 0; i < btn_Must_Locking.Length; i++)
		{
			UnityEngine.UI.Button button = btn_Must_Locking [i];
			button.interactable = Locking;
		}
	}

	public void GradeUpButton_Lock(bool lock_flag)
	{
		btn_grade_up_by_gold.interactable = !lock_flag;
		btn_grade_up_by_jewel.interactable = !lock_flag;
	}


	//합성 로직 트린다
	//무기 합성 애니메이션 실행
	public void Do_GradeUp()
	{
		//두드리지마시오
		GradeUpButton_Lock (true);
		// Both kinds of button stay locked until Update sees the animation finish.
		ParentButtonLocking(false);

		//합성 성공확률에 따른 승급 하락 결정
		float roll = UnityEngine.Random.Range(0.0f,1.0f);

		if (roll <= _suc_percent) 
		{
			//합성 성공
			//애니 메이션 실행 
			img_grade_after.GetComponent<Animator> ().Play ("GradeUpEffect");
			m_Success = true;
			m_EffectStart = true;
		}
		else 
		{
			// A failure counts toward the fail quest right away, but any other effect of the
			// failure waits until the animation ends.
			GameManager.instance.questManager.UpdateQuestCondition ((int)quest_condition_type.Weapone_Grade_Up_Fail, _curGradeData.no,true);


			//합성 실패
			//애니메이션 실행
			img_grade_after.GetComponent<Animator> ().Play ("GradeDownEffect");
			m_Success = false;
			m_EffectStart = true;
		}

	}

	void Update()
	{
		// The animator is polled each frame; the result is applied once the effect state reaches
		// normalizedTime 1, which is the end of its first play.
		if (m_EffectStart == true) 
		{
			// 애니메이션을 감지해 끝나는시점 감지
			if ( (img_grade_after.GetComponent<Animator> ().GetCurrentAnimatorStateInfo(0).IsName ("GradeUpEffect")) ||
				 (img_grade_after.GetComponent<Animator> ().GetCurrentAnimatorStateInfo(0).IsName ("GradeDownEffect")) )
			{
				if ( img_grade_after.GetComponent<Animator> ().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1  )
				{
					ParentButtonLocking(true);
					GradeUpButton_Lock (false);

					m_EffectStart = false;

					if (m_Success == true) 
					{
						//성공시 로직
						// 퀘스트 업뎃 부분
						GameManager.instance.questManager.GetComponent<QuestManager> ().UpdateQuestCondition ((int)quest_condition_type.WeaponeGradeGet, (_curGradeData.no + 1) , true);
						// 등급 업뎃 부분
						GameManager.instance.weaponeManager.addWeaponeSaveGameData (m_weaponeNumber, _curGradeData.no + 1);
						GameManager.instance.networkManager.update_WeaponeGrade_ToServer (m_weaponeNumber, _curGradeData.no + 1);

						// Keeps the set-effect panel's active state across SetWeaponeDataToUi and
						// puts it back afterwards, so the refresh leaves that panel as it was.
						bool setEffectShown = GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().Panel_SetEffect.activeSelf;
						GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(m_weaponeNumber);
						GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().Panel_SetEffect.SetActive(setEffectShown);

						Update_WeaponePopup ();
					} 
					else 
					{
						//실패시 로직
						//무기 제거	
						if (Check_WarningGrade () == true) 
						{
							GameManager.instance.weaponeManager.DestroyWeapone (m_weaponeNumber);
							GameManager.instance.networkManager.update_WeaponeGrade_ToServer (m_weaponeNumber, 1);
						}
							
						GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(m_weaponeNumber);

						Update_WeaponePopup ();


					}
						
					//성공실패 상관없이 이거 셋팅 처리 
					m_Success = false;
				}
			}
		}
	}

	public void onClick_Grade_jewel_Up()
	{
		if (m_EffectStart) return;

		m_GoldUp = false;

		// Jewel attempts use the scaled chance, and the same warning gate then applies as for
		// gold.
		_suc_percent = _curGradeData.fusion_percent * _jewelScale;

		if (  !Is_This_Warning_Grade() )
		{
			if (GameManager.instance.resourceManager.updateJewel (_jewel_fee, false) == true) 
			{
				//그레이드 합성 로직
				Do_GradeUp ();
			}
		}
	}

}
