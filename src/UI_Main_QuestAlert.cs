	/*
	 * Writes the current main quest's name and progress into a Text on this object, at Start and
	 * then every three seconds. Progress defaults to current/goal from the quest manager, with
	 * special formats per need_type: highest stage reached, boss cleared as 0/1 or 1/1, weapon
	 * grade names, and owned set count against need_sub.
	 */
	using UnityEngine;
	using System.Collections;
	using UnityEngine.UI;
	
	public class UI_Main_QuestAlert : MonoBehaviour {
		
		public Text txt_quest_alert;
		
		void Awake(){
			txt_quest_alert = this.gameObject.GetComponent<Text> ();	
		}
		
		void Start () {
			this.updateMainQuestStatus ();
			StartCoroutine ("RefreshUi");
		}
		
		IEnumerator RefreshUi(){
			while( true ){
				yield return new WaitForSeconds (3.0f);
				this.updateMainQuestStatus ();
			}
		}
		
		public void updateMainQuestStatus(){
			
			// The loop runs once per quest in the list, but each pass fetches the same epic-level
			// quest. Because the text is reassigned on each pass, the visible result is that one
			// quest's line.
			for( int i = 0; i<GameManager.instance.questManager.list_questData.Count; i++ ){
				QuestData questData = GameManager.instance.questManager.get_QuestDataByEpicLevel();
			
				if( questData == null ){
					continue;
				}
			
				// Plain assignment replaces any earlier text before the progress part is appended.
				txt_quest_alert.text = "\n" + questData.name + " ";
			
				int curValue = GameManager.instance.questManager.get_CurValue(questData);
				float condition = GameManager.instance.questManager.check_Condition_Complete(questData);
				int goalValue = GameManager.instance.questManager.GetCondition(questData);
			
				string p_text = curValue + "/" + goalValue;
			
				if(questData.need_type == 2 ){ // 최고 스테이지 도달 퀘
					p_text = curValue + "/" + questData.need;
				}
				else if( questData.need_type == 20 ){ // 보스 클리어 퀘스트
					// A condition value of 1 or more counts as cleared and is clamped to 1.
					if( condition >= 1f ){
						p_text = "1/1";
						condition = 1;
					}
					else{
						p_text = "0/1";
					}
				}
				else if( questData.need_type == 21 ){ // 전설무기 달성
                    WeaponeGradeData curGradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(curValue);
                    WeaponeGradeData goalGradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(goalValue);
                    // When the current value has no grade data it is shown as none; the goal
                    // grade's name is shown in both branches.
                    if (curGradeData == null)
                    {
                        p_text = "없음/" + goalGradeData.grade_name;
                    }
                    else
                    {
                        p_text = curGradeData.grade_name + "/" + goalGradeData.grade_name;
                    }
					
				}
				else if( questData.need_type == 10 ){ // 세트 개수
					// Counts owned sets for the set identified by need; the goal shown is
					// need_sub.
					int _count = GameManager.instance.weaponeManager.GetComponent<WeaponeSetManager>().check_HaveSetCount( questData.need );
					p_text = _count + "/" + questData.need_sub;
				}

				txt_quest_alert.text+= (p_text);	
			}
		}
	}
